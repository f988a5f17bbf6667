/*
 * The exception of the Toybox graphics layer: the device could not be created, reset or driven.
 */
using System;

namespace PeltaRia.Toybox {

    /// <summary>
    /// The exception that is thrown when a Toybox device error has occurred.
    /// </summary>
    [Serializable]
    public class ToyboxException : Exception {

        public ToyboxException (string message)
            : base (message) { }

        public ToyboxException (string message, Exception inner)
            : base (message, inner) { }
    }

}
