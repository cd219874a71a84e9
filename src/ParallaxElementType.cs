/*
 * Four parallax layer kinds, Mountain through FrontHills, numbered zero to three.
 */
namespace SolraVio
{
    public enum ParallaxElementType
    {
        Mountain, BackHills, Trees, FrontHills
    }
}
