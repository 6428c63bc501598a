/*
 * Icon style families with explicit values 0 to 4, unaffected by reordering.
 */
namespace LorviTix
{
    public enum FontIconFamily
    {
        Solid = 0,
        Regular = 1,
        Light = 2,
        Duotone = 3,
        Brands = 4
    }
}
