namespace ELLARIO.Utility.Diagnostics
{
    /// <summary>
    /// Used to indicate the severity of a logged exception or information.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Writes as <i>information</i>.
        /// </summary>
        Information,
        /// <summary>
        /// Writes as a <i>warning</i>, usually indicates a potential problem.
        /// </summary>
        Warning,
        /// <summary>
        /// Writes as a regular <i>error</i>, usually indicates a problem that was
        /// successfully dealt with or does not critically affect program execution.
        /// </summary>
        Error,
        /// <summary>
        /// Writes a serious, application breaking error that could potentially leave the
        /// program in an unknown state.
        /// </summary>
        CriticalError,
        /// <summary>
        /// Writes a fatal and unrecoverable error.
        /// </summary>
        FatalError,
        /// <summary>
        /// Writes a <i>problem</i> that did not stop the work, such as a character a font lacks.
        /// </summary>
        Problem,
        /// <summary>
        /// Writes <i>debug</i> information.
        /// </summary>
        Debug
    }
}
