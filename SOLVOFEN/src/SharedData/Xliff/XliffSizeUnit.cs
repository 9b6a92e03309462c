namespace SOLVOFEN.SharedData.Xliff {
    /// <summary>
    /// Common Unit classifiers allowed for the size-unit attribute
    /// </summary>
    public enum XliffSizeUnit {
		/// <summary>Unit of size is 'byte' values</summary>
		Byte,
		/// <summary>Unit of size is 'char' values</summary>
		Char,
		/// <summary>Unit of size is cm values</summary>
		Cm,
		/// <summary>Unit of size is dialog unit values</summary>
		DialogUnit,
		/// <summary>Unit of size is em values</summary>
		Em,
		/// <summary>Unit of size is ex values</summary>
		Ex,
		/// <summary>Unit of size is glyph values</summary>
		Glyph,
		/// <summary>Unit of size is in values</summary>
		In,
		/// <summary>Unit of size is mm values</summary>
		Mm,
		/// <summary>Unit of size is percent values</summary>
		Percent,
		/// <summary>Unit of size is pixel values</summary>
		Pixel,
		/// <summary>Unit of size is point values</summary>

		Point,
	}



}
