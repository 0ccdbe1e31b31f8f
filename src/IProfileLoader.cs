using System.IO;

/// <summary>
/// Reads one version of the profile file's layout.
/// </summary>
public interface IProfileLoader
{
	void Load(BinaryReader aReader);
}
