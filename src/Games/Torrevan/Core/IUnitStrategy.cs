/*
 * Declares a strategy tied to one Unit that is advanced each step by the elapsed time in seconds.
 */
using PeltaRia.Geometry;

namespace PeltaRia.Games.Torrevan.Core {
    //----------------------------------------
    // Unit strategy interface
    //----------------------------------------
    internal interface IUnitStrategy {
        Unit Unit { get; }
        void Update(double elapsedSeconds);
    }
}
