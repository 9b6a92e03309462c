namespace SOLVOFEN.SharedData {
	using System.Runtime.Serialization;
	using Selvonex.Core.ExtensionMethods;

	/// <summary>
	/// An enum representing the status of  a translation. This is ideally used to describe projects and quotes, linguistic or cat quotes.
	/// </summary>
	[DataContract]
	public enum TranslationStatus {
		/// <summary>
		/// A quote which has not been processed yet.
		/// </summary>
		[LocalizedEnum( "Open", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		QuoteOpen,
		/// <summary>
		/// A quote which is currently being processed.
		/// </summary>
		[LocalizedEnum( "In Progress", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		QuoteInProgress,
		/// <summary>
		/// A quote which is fully analyzed, delays and prices are calculated accordingly. The Quote is awaiting acceptance and will subsequently be converted to a project.
		/// </summary>
		[LocalizedEnum( "Finished", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		QuoteFinished,
		/// <summary>
		/// A quote which will not be converted to a project.
		/// </summary>
		[LocalizedEnum( "Cancelled", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		QuoteCancelled,
		/// <summary>
		/// A project which was accepted.
		/// </summary>
		[LocalizedEnum( "Started", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		ProjectStarted = 100,
		/// <summary>
		/// A project that was completed.
		/// </summary>
		[LocalizedEnum( "Completed", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		ProjectCompleted,
		/// <summary>
		/// A project that was cancelled before completion.
		/// </summary>
		[LocalizedEnum( "Cancelled", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		ProjectCancelled,
		/// <summary>
		/// A closed project, no state changes are possible at this point.
		/// </summary>
		[LocalizedEnum( "Closed", NameResourceType = typeof( System.Security.AccessControl.ResourceType ) )]
		[EnumMember]
		ProjectClosed
	}
}
