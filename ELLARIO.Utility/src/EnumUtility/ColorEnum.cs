namespace ELLARIO.Utility.EnumUtility
{
	/// <summary>
	/// Colors that can be used in a standard text color coding system.
	/// </summary>
	public enum ColorEnum
	{
		/// <summary>
		/// Black.
		/// </summary>
		Black
	}
}
