namespace SOLVOFEN.SharedData.POCOs {
	using System.Runtime.Serialization;


	/// <summary>
	/// an enum describing the content of a directory node
	/// </summary>
	[DataContract]
	public enum TreeContentType {
		/// <summary>
		/// the directory only contains content files
		/// </summary>
		[EnumMember]
		Content,
		/// <summary>
		/// the directory contains only subfolders
		/// </summary>
		[EnumMember]
		Folder,
		/// <summary>
		/// the directory contains mixed content
		/// </summary>
		[EnumMember]
		Mixed,
		/// <summary>
		/// the directory shall be treated as a file and thus hidden from the tree view
		/// </summary>
		[EnumMember]
		File,
		/// <summary>
		/// the directory is not allowed for a certain extension
		/// </summary>
		[EnumMember]
		Other,
		/// <summary>
		/// the content type of the node is not known yet
		/// </summary>
		[EnumMember]
		Undefined,
		/// <summary>
		/// the node is a file that also holds children
		/// </summary>
		[EnumMember]
		FileAndFolder
	}
}
