/*
 * Names the unit kinds, with Unknown first as the zero default before a real kind is set.
 */
using PeltaRia.Geometry;

namespace PeltaRia.Games.Torrevan.Core {
    //----------------------------------------
    // ユニットの種類
    //----------------------------------------
    internal enum UnitType {
        Unknown,
        Bubble,
        MarineSnow,
        Jellyfish,
    }
}
