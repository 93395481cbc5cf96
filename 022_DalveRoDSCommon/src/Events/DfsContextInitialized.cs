namespace DalveRo.DS.Common.Events
{
	#region DfsContextInitialized
	/// <summary>
	/// Carries an initialized service context as an untyped object; receivers must cast it.
	/// </summary>
	public sealed class DfsContextInitialized
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DfsContextInitialized"/> class.
		/// </summary>
		/// <param name="context">The context.</param>
		public DfsContextInitialized(object context)
		{
			Context  = context;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The context has no type here; receivers must know what to cast it to.
		/// </summary>
		public object Context { get; private set; }
		#endregion
	}
	#endregion
}
