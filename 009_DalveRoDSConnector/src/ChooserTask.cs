/*
 * Defines numeric codes for chooser tasks: four base tasks with aliases, and reference subtasks
 * numbered 111 to 122. Convert narrows a SelectFile or FindFile request to one of those subtasks
 * by reading a subtask number from the end of a matching MIME type.
 */
namespace DalveRo.DS.Connector
{
	using Kit.Extensions;
	using System;
	using System.Linq;

	internal static class ChooserTask
	{
		public const long Default = 0L;
		public const long Open = 1L;
		public const long Create = 2L;
		public const long SelectFile = 3L;
		public const long FindFile = 4L;
		// The names the connector's chooser switches use for the same four tasks.
		public const long DownloadImage = Open;
		public const long CreateContentReference = Create;
		public const long Import = SelectFile;
		public const long DisplayUri = FindFile;

		public const long ElementWithContentReference = 111;
		public const long ContentReference = 112;
		public const long CrossReference = 113;
		public const long FileReference = 114;
		public const long RelatedLinkToTopic = 115;
		public const long RelatedLinkToFile = 116;
		public const long ImageReference = 117;
		public const long ObjectReference = 118;
		public const long FigureWithTitle = 119;
		public const long TopicReference = 120;
		public const long MapReference = 121;
		public const long GlossaryReference = 122;

		public static long Convert(long task, dynamic mimeTypes)
		{
			// Only SelectFile and FindFile can be narrowed to a subtask; every other task code is
			// returned as it came in.
			bool supported = task != SelectFile && task != FindFile;
			if(supported || mimeTypes == null)
			{
				return task;
			}
			// If no MIME type yields a usable subtask, the result is SelectFile, for a FindFile
			// request as well.
			long subtask = SelectFile;
			while(mimeTypes.hasNext())
			{
				string mimeType = (string)mimeTypes.next();
				if(mimeType.StartsWith("application/x-dalvero-repo-subtask-"))
				{
					// For example, "application/x-dalvero-repo-subtask-117" splits on '-' and its
					// last token is "117", which gives ImageReference.
					var tokens = mimeType.Split('-');
					string lastToken = tokens.Last();
					new Action(() =>
					{
						long val = long.Parse(lastToken);
						// Numbers outside 111 to 122 are ignored, and the parse runs inside
						// NoThrow. When several MIME types match, the last accepted one wins.
						if(val >= ElementWithContentReference && val <= GlossaryReference)
						{
							subtask = val;
						}
					}).NoThrow(null);
				}
			}
			return subtask;
		}
	}
}
