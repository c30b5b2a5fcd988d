namespace ELLARIO.Utility.Settings
{
    /// <summary>
    /// Allows objects to temporarily save their current state and restore to it later.
    /// </summary>
    public interface ISettingsCloner
    {
        /// <summary>
        /// Makes a clone of the object that can be restored to later.
        /// </summary>
        /// <param name="exclude">A list of property names to exclude from the clone and any subsequent restore actions.</param>
        void MakeClone(params string[] exclude);
        /// <summary>
        /// Destroys the clone and does not restore the object.
        /// </summary>
        void DestroyClone();
        /// <summary>
        /// Restores the object to a previously cloned state.
        /// </summary>
        void RestoreClone();
    }
}
