/*
 * Maps a lock-status string and a file-format string to ImageKey icon keys. The lock string is
 * converted with ToLockStatus and checked against four states. The format is compared with
 * MatchIgnoreCase against single names and fixed extension groups in a set order, and the first
 * hit wins.
 */
namespace DalveRo.SP.Data.Core {
	using System.Linq;
	using DalveRo.Library.Extension;
	using DalveRo.SP.Common.Extension;
	using DalveRo.SP.Common.Model;
	using DalveRo.SP.Common.Service;

	internal sealed class ImageKeyService : IImageKeyService {
		/// <summary>
		/// Any lock status other than the four checked here, including whatever ToLockStatus yields
		/// for an unknown string, returns ImageKey.None.
		/// </summary>
		public ImageKey FindImageKeyByLockStatus(string lockStatusString) {
			var lockStatus = lockStatusString.ToLockStatus();
			if(lockStatus == XLockStatus.Locked) {
				return ImageKey.LockedFile;
			} else if(lockStatus == XLockStatus.LockedByAnother) {
				return ImageKey.LockedByAnotherFile;
			} else if(lockStatus == XLockStatus.LockRestricted) {
				return ImageKey.LockRestrictedFile;
			} else if(lockStatus == XLockStatus.CheckedInNewFile) {
				return ImageKey.CheckedInNewFile;
			}

			return ImageKey.None;
		}

		/// <summary>
		/// The check order decides the result: "docx" reaches the doc group and returns DocFile.
		/// The group entries carry no leading dot, so the argument is compared as a bare extension.
		/// </summary>
		public ImageKey FindImageKeyByFormat(string format) {
			if(format.MatchIgnoreCase("xml")) {
				return ImageKey.XmlFile;
			} else if(format.MatchIgnoreCase("dita")) {
				return ImageKey.DitaFile;
			} else if(format.MatchIgnoreCase("ditamap")) {
				return ImageKey.MapFile;
			}

			//Image
			var imageFormatList = new[] { "gif", "ico", "jpg", "png", "tiff", "bmp", "tga", "tgz" };
			// "tgz" is listed in this image group, so it returns ImageFile and never reaches the
			// zip group below.
			if(imageFormatList.Any(fmt => fmt.MatchIgnoreCase(format))) {
				return ImageKey.ImageFile;
			}

			//Docs
			var docFormatList = new[] { "doc", "docx" };
			if(docFormatList.Any(fmt => fmt.MatchIgnoreCase(format))) {
				return ImageKey.DocFile;
			}

			//Xls
			var xlsFormatList = new[] { "xls", "xlsx" };
			if(xlsFormatList.Any(fmt => fmt.MatchIgnoreCase(format))) {
				return ImageKey.XlsFile;
			}

			//Ppt
			var pptFormatList = new[] { "ppt", "pptx" };
			if(pptFormatList.Any(fmt => fmt.MatchIgnoreCase(format))) {
				return ImageKey.PptFile;
			}

			//Web
			var webFormatList = new[] { "html", "htm", "xhtml" };
			if(webFormatList.Any(fmt => fmt.MatchIgnoreCase(format))) {
				return ImageKey.WebFile;
			}

			//Zip
			var zipFormatList = new[] { "zip", "7z", "rar" };
			if(zipFormatList.Any(zipFormat => zipFormat.MatchIgnoreCase(format))) {
				return ImageKey.ZipFile;
			}

			if(format.MatchIgnoreCase("css")) {
				return ImageKey.CssFile;
			} else if(format.MatchIgnoreCase("txt")) {
				return ImageKey.TxtFile;
			} else if(format.MatchIgnoreCase("pdf")) {
				return ImageKey.PdfFile;
			}

			// Any format that matched nothing falls back to the generic DocumentFile key rather
			// than None.
			return ImageKey.DocumentFile;
		}
	}//class
}//ns
