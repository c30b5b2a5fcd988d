namespace ELLARIO.Utility.ApplicationUtility
{
    /// <summary>
    /// The frequency at which the <see cref="AutoUpdater"/> will check for updates.
    /// </summary>
    /// <experimental/>
    public enum UpdateFrequency
    {
        /// <summary>
        /// Do not check for updates.
        /// </summary>
        Never,
        /// <summary>
        /// Check for updates every time.
        /// </summary>
        Always,
        /// <summary>
        /// Check for updates no more than once a day.
        /// </summary>
        Daily,
        /// <summary>
        /// Check for updates no more than once a week.
        /// </summary>
        Weekly,
        /// <summary>
        /// Check for updates no more than once a month.
        /// </summary>
        Monthly,
    }
}
