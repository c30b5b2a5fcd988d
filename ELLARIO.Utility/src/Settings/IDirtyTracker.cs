namespace ELLARIO.Utility.Settings
{
	using System.ComponentModel;

	/// <summary>
	/// Handler for the <see cref="IDirtyTracker.DirtyChanged"/> event.
	/// </summary>
	/// <param name="sender">The object that throws the event.</param>
	/// <param name="e">Arguments for the event.</param>
	public delegate void DirtyChangedEventHandler(object sender, PropertyChangedEventArgs e);

	/// <summary>
	/// Allows objects to track if they have been modified and notify interested parties.
	/// </summary>
	public interface IDirtyTracker
	{
		/// <summary>
		/// Gets or sets a value indicating whether this object <see cref="IDirtyTracker.IsDirty"/> or not.
		/// </summary>
		/// <value><c>true</c> if this instance has been changed; otherwise, <c>false</c>.</value>
		bool IsDirty { get; set; }
		/// <summary>
		/// Occurs when the <see cref="IDirtyTracker.IsDirty"/> property state changes.
		/// </summary>
		event DirtyChangedEventHandler DirtyChanged;
	}
}
