namespace BelmeZa
{
	/// <summary>
	/// Marks files that the platform's cloud backup must leave out, through the implementation the
	/// platform gives.
	/// </summary>
	public static class CloudBackupUtil
	{
		public interface ICloudBackup
		{
			void SetNoBackupFlag(string aPath);
			void ResetNoBackupFlag(string aPath);
		}

		private static ICloudBackup s_Impl;

		public static ICloudBackup Impl
		{
			get { return s_Impl; }
		}

		public static void SetCloudBackupImpl(ICloudBackup aImpl)
		{
			s_Impl = aImpl;
		}

		public static void SetNoBackupFlag(string aPath)
		{
			if (s_Impl != null)
			{
				s_Impl.SetNoBackupFlag(aPath);
			}
		}

		public static void ResetNoBackupFlag(string aPath)
		{
			if (s_Impl != null)
			{
				s_Impl.ResetNoBackupFlag(aPath);
			}
		}
	}
}
