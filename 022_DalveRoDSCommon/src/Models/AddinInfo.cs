using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Models
{
	#region AddinInfo
	/// <summary>
	/// Describes an add-in assembly plus the dependency assemblies that must be loaded before it.
	/// </summary>
	public sealed class AddinInfo
	{
		#region Fields
		private IList<string> fLocations;
		private string        fTypeName;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AddinInfo"/> class.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <param name="typename">The typename.</param>
		private AddinInfo(string location, string typename,
			              IEnumerable<string> depLocations)
		{
			// Copies the dependency list so later changes to the caller's sequence do not affect
			// it; null means no dependencies.
			fLocations = (depLocations ?? new string[0]).ToList();
			// The main location is appended last, which is why loading picks the last assembly as
			// the add-in.
			fLocations.Add(location);
			fTypeName  = typename;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Loads the specified addin path.
		/// </summary>
		/// <param name="addinPath">The addin path.</param>
		public Type Load(string addinPath)
		{
			// Loads dependencies and the add-in; any load failure propagates as an exception.
			var assem = _LoadAddin(addinPath);

			// Without a type name the result is null even if the assembly loaded.
			return fTypeName.HasValue() ?
				(assem == null ? null : assem.GetType(fTypeName))
					: null;
		}

		/// <summary>
		/// Creates the specified addin path.
		/// </summary>
		/// <param name="addinPath">The addin path.</param>
		public T Create<T>(string addinPath) where T : class
		{
			var assem = _LoadAddin(addinPath);
			if (assem == null) return default(T);

			// Takes the first type assignable to T, which may be an interface or abstract type and
			// make CreateInstance throw.
			var addinType = assem.GetTypes().Where(
				type => typeof (T).IsAssignableFrom(type)).FirstOrDefault();

			// Needs a public parameterless constructor on the chosen type.
			return addinType == null ? default(T) : Activator.CreateInstance(addinType) as T;
		}
		#endregion

		#region Private Methods
		private Assembly _LoadAddin(string addinPath)
		{
			// Every location is loaded in list order; LastOrDefault forces the whole sequence and
			// returns the add-in assembly itself.
			return fLocations.Select(location =>
				_Load(location, addinPath)).LastOrDefault();
		}

		private Assembly _Load(string location, string addinPath)
		{
			return Assembly.LoadFrom(Path.Combine(addinPath, location));
		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Creates the specified location.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <param name="typename">The typename.</param>
		public static AddinInfo Create(string location, string typename = null,
			IEnumerable<string> depLocations = null)
		{
			// An empty or null location yields null rather than an instance.
			return location.HasValue() ? new AddinInfo(
				location, typename, depLocations) : null;
		}
		#endregion
	}
	#endregion
}
