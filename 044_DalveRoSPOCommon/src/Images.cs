/*
 * Maps the five Image keys to pack URIs in this assembly's Images folder and passes any other path
 * to the base resolver.
 */
using DalveRo.Asset;

namespace DalveRo.SPO.Common {
  public sealed class Images : DalveRo.Asset.Images {
    private const string tmplUri = "pack://application:,,,/DalveRo.SPO.Common;component/Images/{0}.png";

    protected override string _ResolvePathCore(string imagePath) {
      if(imagePath == Image.Logo 
        || imagePath == Image.Web 
        || imagePath == Image.List 
        || imagePath == Image.DocumentLibrary 
        || imagePath == Image.DocumentSet
      ) {
        return string.Format(tmplUri, imagePath);
      }
      return base._ResolvePathCore(imagePath);
    }
  }
}
