namespace Service {

	/// <summary>
	/// Custom dimension indexes for IGoogleAnalitycs.setCustomDimension.
	/// </summary>
	public static class ECustomDimension {
		public const int STORE = 1;
		public const int INSTALL = 2;
		public const int ACCUM_MONEY = 3;
		public const int PURSE = 4;
	}
}
