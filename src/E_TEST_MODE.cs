/// <summary>
/// Test mode of the store, reported to analytics as the STORE dimension; this build runs no test.
/// </summary>
public enum E_TEST_MODE
{
	TEST_NONE
}
