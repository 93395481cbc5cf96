/*
 * Represents one cached file version: a stamp, a version string and a path, stored in JSON under
 * short keys. Instances order by stamp alone, and Delete removes the file and ignores any failure.
 */
using System;
using System.IO;

using JetBrains.Annotations;

using Newtonsoft.Json;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Query.Cache
{
sealed class FileLine : IComparable<FileLine>
{
	[JsonProperty("vstamp")]
	public int VStamp
	{
		get;
		set;
	}

	[JsonProperty("ver")]
	[CanBeNull]
	public string Version
	{
		get;
		set;
	}

	[JsonProperty("path")]
	[CanBeNull]
	public string FilePath
	{
		get;
		set;
	}

	[JsonIgnore]
	public bool IsValid
		=> File.Exists(FilePath);

	/// <summary>
	/// Only VStamp is compared, so entries with equal stamps rank equal whatever their paths; other
	/// must not be null.
	/// </summary>
	public int CompareTo(FileLine other)
	{
		if (VStamp > other.VStamp)
			return 1;

		return VStamp < other.VStamp ? -1 : 0;
	}

	public void Delete()
	{
		try
		{
			FilePath.RemoveFile();
		}
		catch
		{
			;
		}
	}
}
}
