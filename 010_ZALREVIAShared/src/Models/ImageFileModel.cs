/*
 * Pairs an image's displayable source with its raw bytes and its name.
 */
namespace ZALREVIA.Shared.Models
{
    public class ImageFileModel
    {
        public ImageSource SourceImage { get; set; }
        public byte[] SourceBytes { get; set; }
        public string ImageName { get; set; }

    }
}
