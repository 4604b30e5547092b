/*
 * Attribute that parses a version string once and exposes it as a Version.
 */
using System;

public class FormatCompatibiltyVersion : System.Attribute
{
	public FormatCompatibiltyVersion(string version)
	{
		// A null or malformed string throws when the attribute is constructed.
		this.version = new Version(version);
	}

	public Version Version
	{
		get
		{
			return version;
		}
	}

	private readonly Version version;

}
