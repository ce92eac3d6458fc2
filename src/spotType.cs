/*
 * Names spot kinds; None is zero, the default for unset fields.
 */
namespace CutControl
{
    public enum spotType
    {
        None = 0,
        /// <summary>
        /// Values count on implicitly, so UVSpot is 1 and IRSpot 2.
        /// </summary>
        UVSpot,
        IRSpot
    }
}
