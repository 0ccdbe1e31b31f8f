/*
 * Implements ICloudBackup with empty methods, so setting or resetting the no-backup flag on any
 * path has no effect. Import creates an instance and registers it through
 * CloudBackupUtil.SetCloudBackupImpl.
 */
using UnityEngine;

public class CloudBackupImpl : BelmeZa.CloudBackupUtil.ICloudBackup
{

    //---------------------------------------------------------------------------------------------
	public CloudBackupImpl()
	{
	}

    //---------------------------------------------------------------------------------------------
    public static void Import()
    {        
        BelmeZa.CloudBackupUtil.SetCloudBackupImpl( new CloudBackupImpl() );
    }

    //---------------------------------------------------------------------------------------------
    public void ResetNoBackupFlag( string aPath )
    {
    }


    //---------------------------------------------------------------------------------------------
    public void SetNoBackupFlag( string aPath )
    {
    }
}
