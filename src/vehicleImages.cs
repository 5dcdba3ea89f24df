/*
 * Pairs an image type label with an image file name.
 */
namespace WelreNix
{
    public class vehicleImages
    {
        public string imageType { get; set; }
        public string imageFileName { get; set; }
    }
}
