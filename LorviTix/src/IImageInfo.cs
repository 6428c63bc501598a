/*
 * Takes raw image bytes and returns a width and height pair.
 */
using System;

namespace LorviTix
{
    public interface IImageInfo
    {
        Tuple<int, int> GetImageWidthAndHeight(Byte[] imageData);
    }
}
