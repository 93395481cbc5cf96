using System;

namespace DalveRo.Kit.Models
{
	/// <summary>
    /// Providing the text types that could be passed to ShowText.
    /// </summary>
	public enum TextType
	{
		/// <summary>
		/// Member order fixes the underlying values, so add new members only at the end.
		/// </summary>
		Text,
		Error,
		Warning,
		Hint,
        Emphasis,
		Heading,
		// Other names callers give plain text.
		Info = Text,
		Default = Text,
		Normal = Text,
		None = Text
	}

	public enum FieldType
	{
		/// <summary>
		/// Text is 0 and therefore the default.
		/// </summary>
		Text,
		Number,
		Boolean,
		Image,
		Template,
		// Other names DS callers give plain text.
		String = Text,
		TextBased = Text
	}

	public enum SortDirection
	{
        /// <summary>
        /// None is 0, so a default value means unsorted.
        /// </summary>
        None,
		Ascending,
		Descending
	}
}
