namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Defines an image info</summary>
    class ImageInfo
    {
        /// <summary>Gets or sets the image part id</summary>
        public string ImagePartId { get; set; }

        /// <summary>Gets or sets the image width</summary>
        public int Width { get; set; }

        /// <summary>Gets or sets the image height</summary>
        public int Height { get; set; }

        /// <summary>Initializes a new instance of the ImageInfo class.</summary>
        public ImageInfo()
        {
            // Starts empty and zero so an image not yet added to the package has a known state.
            ImagePartId = "";
            Width = 0;
            Height = 0;
        }
    }
}
