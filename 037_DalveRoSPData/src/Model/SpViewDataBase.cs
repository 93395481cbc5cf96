namespace DalveRo.SP.Data.Model {
	using DalveRo.Library.X;
	using DalveRo.SP.Common.Model;
	using DalveRo.SP.Common.Service;

	internal class SpViewDataBase {
		private readonly SpId fId;
		private readonly IXData fData;

		/// <summary>
		/// Any id that is not an SpId is stored as null, and Name and RelativeUrl then return empty
		/// strings.
		/// </summary>
		protected SpViewDataBase(IXId xid, IXData data) {
			//NOTE: allow xid to be null
			fId = xid as SpId;
			fData = data;
		}

		public IXId Id {
			get {
				return fId;
			}
		}

		public string Name {
			get {
				return (fId != null) ? fId.Name : string.Empty;
			}
		}

    public string RelativeUrl {
      get {
        return (fId != null) ? fId.RelativeUrl : string.Empty;
      }
    }

		//This can be (VC) slow use it carefully from UI
		public string this[string key] {
			get {
				// A view with no data returns an empty string for every key instead of throwing.
				return fData != null ? fData[key] : string.Empty;
			}
		}

		//Sending UI-related stuff back. Not so clean but is the fastest way rather than ValueConverter
		//'Key' as public get permits us to later delay image rendering
		public ImageKey PrimaryIconKey {
			get;
			set;
		}

		//Make setter public, otherwise serializing lost. This kind of public setter is for 'stateless' properties.
		public ImageKey SecondaryIconKey {
			get;
			set;
		}

    public bool HasValue(string value, Library.Model.IStringMatcher matcher) {
      return fData != null && fData.HasValue(value, matcher);
    }
  }//class
}//ns
