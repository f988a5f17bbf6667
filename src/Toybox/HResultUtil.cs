/*
 * Tests the sign bit of a COM status code: non-negative values, including 0 and 1, succeed, and
 * any value with the top bit set fails.
 */
namespace PeltaRia.Toybox {

    /// <summary>
    /// Provides extensional utilities related HRESULT value.
    /// </summary>
    public static class HResultUtil {

        /// <summary>
        /// Determines whether an HRESULT value specifies a success return value.
        /// </summary>
        /// <param name="value">The HRESULT value to check.</param>
        /// <returns>
        ///   <value>True</value> if the HRESULT value specifies a success return value, otherwise, <value>false</value>.
        /// </returns>
        public static bool Succeeded (int value) {
            // The int is widened to long with sign extension and masked with bit 31, so any
            // negative value gives a non-zero result and counts as failure.
            return (value & 0x80000000L) == 0;
        }

        /// <summary>
        /// Determines whether an HRESULT value specifies a failure return value.
        /// </summary>
        /// <param name="value">The HRESULT value to check.</param>
        /// <returns>
        ///   <value>True</value> if the HRESULT value specifies a failure return value, otherwise, <value>false</value>.
        /// </returns>
        public static bool Failed (int value) {
            return (value & 0x80000000L) != 0;
        }
    }

}
