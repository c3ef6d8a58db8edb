/// <summary>
/// Test mode of the store, reported to analytics as the STORE dimension; this build runs no test.
/// </summary>
public enum C
{
	TEST_NONE
}
