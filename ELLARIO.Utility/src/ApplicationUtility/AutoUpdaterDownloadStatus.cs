namespace ELLARIO.Utility.ApplicationUtility
{
	/// <summary>
	/// The states an <see cref="AutoUpdater"/> request goes through.
	/// </summary>
	/// <experimental/>
	public enum AutoUpdaterDownloadStatus
	{
		/// <summary>
		/// Groups of states follow a request in order: initialization, fetching the info file,
		/// asking the user, fetching the setup file, then the upgrade. Each download has its own
		/// cancelled, failed and timed-out outcome.
		/// </summary>
		Idle,
		Initializing,
		Initialized,
		NoCheckNeeded,
		NoUpdatesNeeded,
		ExceptionOccurred,
		Cancelled,
		DownloadingUpdateInfoFile,
		DownloadUpdateInfoFileCancelled,
		DownloadUpdateInfoFileFailed,
		DownloadUpdateInfoFileTimedOut,
		DownloadedUpdateInfoFile,
		RequestingConfirmationFromUser,
		DownloadingUpdateSetupFile,
		DownloadUpdateSetupFileCancelled,
		DownloadUpdateSetupFileFailed,
		DownloadUpdateSetupFileTimedOut,
		DownloadedUpdateSetupFile,
		UpgradeStarted,
		UpgradeFailed,
		RestartingApplication,

		// The states of AutoUpdateForm's check, download and start of the update.
		Started,
		Running,
		Checking,
		TimedOutCheck,
		CheckError,
		AwaitConfirm,
		NoUpdateFound,
		Preparing,
		DownloadCancelled,
		DownloadError,
		TimedOutUpdate,
		Completed,
		Starting,
		StartError,
		Exiting,
		Closed,
		Error,
	}
}
