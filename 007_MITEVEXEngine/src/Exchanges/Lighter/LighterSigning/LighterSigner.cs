/*
 * Routes Lighter transaction signing to one of four per-platform static wrapper classes. The
 * constructor detects the operating system and, on macOS, the process architecture, and stores the
 * result once in _os. Every other method switches on that value and forwards its arguments to the
 * wrapper method of the same name. Unknown platforms are rejected in the constructor with an
 * exception. GetValidationError separately reports two recognised platforms as unsupported,
 * without blocking them. Signing methods return the wrapper's LighterSignedTx unchanged.
 */
using System.Runtime.InteropServices;

namespace MITEVEX.Engine.Exchanges.Lighter.LighterSigning
{
    /// <summary>
    /// Holds no native state of its own; it only remembers the platform, so several instances
    /// dispatch to the same static wrappers.
    /// </summary>
    internal class LighterSigner
    {
        /// <summary>
        /// Platform variants the signer can dispatch to. macOS is split by CPU architecture because
        /// each architecture has its own wrapper class.
        /// </summary>
        private enum OS
        {
            Windows,
            MacSilicon,
            MacIntel,
            Linux
        }

        /// <summary>
        /// Set once in the constructor and read by every dispatch switch. Because it is readonly,
        /// the chosen platform cannot change for the life of the instance.
        /// </summary>
        private readonly OS _os;

        /// <summary>
        /// Checks Windows, then macOS, then Linux, and throws for anything else, so a constructed
        /// instance always holds one of the four enum values. On macOS,
        /// RuntimeInformation.ProcessArchitecture describes the running process, not the machine,
        /// so an x64 process reports X64 and selects MacIntel. Any architecture other than Arm64 or
        /// X64 throws.
        /// </summary>
        internal LighterSigner()
        {
            if (OperatingSystem.IsWindows())
            {
                _os = OS.Windows;
            }
            else if (OperatingSystem.IsMacOS())
            {
                switch (RuntimeInformation.ProcessArchitecture)
                {
                    case Architecture.Arm64:
                        _os = OS.MacSilicon;
                        break;
                    case Architecture.X64:
                        _os = OS.MacIntel;
                        break;
                    default:
                        throw new Exception($"Failed to create LighterSigner as macOS version could not be determined.");
                }
            }
            else if (OperatingSystem.IsLinux())
            {
                _os = OS.Linux;
            }
            else
            {
                // Any platform that is not Windows, macOS or Linux stops construction here.
                throw new Exception($"Failed to create LighterSigner as Operating System could not be determined.");
            }
        }

        /// <summary>
        /// Returns a user-facing message for Linux and Intel Mac, and string.Empty for Windows and
        /// Apple silicon. It only reports; construction and dispatch still proceed on the two
        /// flagged platforms.
        /// </summary>
        internal string GetValidationError()
        {
            if (_os == OS.Linux)
            {
                return "Sandwich does not yet support Lighter on Linux. Please contact support if you would like to see this feature added.";
            }
            if (_os == OS.MacIntel)
            {
                return "Sandwich does not yet support Lighter on Intel based Mac devices. Please contact support if you would like to see this feature added.";
            }
            return string.Empty;
        }

        /// <summary>
        /// Forwards client creation to the wrapper for _os, with the same keySecret, chainId and
        /// index values. The short apiKeyIndex widens implicitly where a wrapper takes int, as the
        /// Linux one does.
        /// </summary>
        internal void CreateClient(string url, string keySecret, int chainId, short apiKeyIndex, long accountIndex)
        {
            // Each case returns, so cases never fall through. Adding an OS member means adding a
            // case to every switch in this class; otherwise calls reach the default throw.
            switch (_os)
            {
                case OS.Windows:
                    LighterSignerWindows.CreateClient(url, keySecret, chainId, apiKeyIndex, accountIndex);
                    return;

                case OS.MacSilicon:
                    LighterSignerMacSilicon.CreateClient(url, keySecret, chainId, apiKeyIndex, accountIndex);
                    return;

                case OS.MacIntel:
                    LighterSignerMacIntel.CreateClient(url, keySecret, chainId, apiKeyIndex, accountIndex);
                    return;

                case OS.Linux:
                    LighterSignerLinux.CreateClient(url, keySecret, chainId, apiKeyIndex, accountIndex);
                    return;

                // Reached only if _os held a value outside the four named members, which the
                // constructor never assigns.
                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// Returns the token string from the platform wrapper, with deadline passed through as
        /// given. On Linux, a native error becomes an exception instead of a returned string.
        /// </summary>
        internal string CreateAuthToken(long deadline, short apiKeyIndex, long accountIndex)
        {
            switch (_os)
            {
                case OS.Windows:
                    return LighterSignerWindows.CreateAuthToken(deadline, apiKeyIndex, accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.CreateAuthToken(deadline, apiKeyIndex, accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.CreateAuthToken(deadline, apiKeyIndex, accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.CreateAuthToken(deadline, apiKeyIndex, accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// The wrappers take integratorTakerFee before integratorMakerFee, the reverse of this
        /// method's parameter list. Each call therefore reorders the two fees by position; keep
        /// that order if either signature changes. Booleans stay bool here and become 0 or 1 bytes
        /// inside the wrapper.
        /// </summary>
        internal LighterSignedTx SignCreateOrder(
            int marketIndex,
            long clientOrderIndex,
            long baseAmount,
            int price,
            bool isAsk,
            int orderType,
            int timeInForce,
            bool reduceOnly,
            int triggerPrice,
            long orderExpiry,
            long integratorAccountIndex,
            int integratorMakerFee,
            int integratorTakerFee,
            bool skipNonce,
            long nonce,
            short apiKeyIndex,
            long accountIndex)
        {
            switch (_os)
            {
                // The argument lists are identical across the four cases; only the target class
                // differs.
                case OS.Windows:
                    return LighterSignerWindows.SignCreateOrder(
                        marketIndex, clientOrderIndex, baseAmount, price, isAsk, orderType, timeInForce,
                        reduceOnly, triggerPrice, orderExpiry, integratorAccountIndex, integratorTakerFee,
                        integratorMakerFee, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.SignCreateOrder(
                        marketIndex, clientOrderIndex, baseAmount, price, isAsk, orderType, timeInForce,
                        reduceOnly, triggerPrice, orderExpiry, integratorAccountIndex, integratorTakerFee,
                        integratorMakerFee, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.SignCreateOrder(
                        marketIndex, clientOrderIndex, baseAmount, price, isAsk, orderType, timeInForce,
                        reduceOnly, triggerPrice, orderExpiry, integratorAccountIndex, integratorTakerFee,
                        integratorMakerFee, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.SignCreateOrder(
                        marketIndex, clientOrderIndex, baseAmount, price, isAsk, orderType, timeInForce,
                        reduceOnly, triggerPrice, orderExpiry, integratorAccountIndex, integratorTakerFee,
                        integratorMakerFee, skipNonce, nonce, apiKeyIndex, accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// Uses the same fee reordering as SignCreateOrder. price and triggerPrice are int here,
        /// while the Linux wrapper takes long, so they widen without loss.
        /// </summary>
        internal LighterSignedTx SignModifyOrder(
            int marketIndex,
            long orderIndex,
            long baseAmount,
            int price,
            int triggerPrice,
            long integratorAccountIndex,
            int integratorMakerFee,
            int integratorTakerFee,
            bool skipNonce,
            long nonce,
            short apiKeyIndex,
            long accountIndex)
        {
            switch (_os)
            {
                case OS.Windows:
                    return LighterSignerWindows.SignModifyOrder(
                        marketIndex, orderIndex, baseAmount, price, triggerPrice,
                        integratorAccountIndex, integratorTakerFee, integratorMakerFee,
                        skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.SignModifyOrder(
                        marketIndex, orderIndex, baseAmount, price, triggerPrice,
                        integratorAccountIndex, integratorTakerFee, integratorMakerFee,
                        skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.SignModifyOrder(
                        marketIndex, orderIndex, baseAmount, price, triggerPrice,
                        integratorAccountIndex, integratorTakerFee, integratorMakerFee,
                        skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.SignModifyOrder(
                        marketIndex, orderIndex, baseAmount, price, triggerPrice,
                        integratorAccountIndex, integratorTakerFee, integratorMakerFee,
                        skipNonce, nonce, apiKeyIndex, accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// Needs only the market, the order index and the nonce settings. apiKeyIndex is int here,
        /// although CreateClient and CreateAuthToken take short.
        /// </summary>
        internal LighterSignedTx SignCancelOrder(
            int marketIndex,
            long orderIndex,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            // skipNonce and nonce are always forwarded together; the wrapper receives both
            // whatever skipNonce's value is.
            switch (_os)
            {
                case OS.Windows:
                    return LighterSignerWindows.SignCancelOrder(
                        marketIndex, orderIndex, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.SignCancelOrder(
                        marketIndex, orderIndex, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.SignCancelOrder(
                        marketIndex, orderIndex, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.SignCancelOrder(
                        marketIndex, orderIndex, skipNonce, nonce, apiKeyIndex, accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// initialMarginFraction and marginMode pass through as raw ints; no conversion happens
        /// here.
        /// </summary>
        internal LighterSignedTx SignUpdateLeverage(
            int marketIndex,
            int initialMarginFraction,
            int marginMode,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            switch (_os)
            {
                case OS.Windows:
                    return LighterSignerWindows.SignUpdateLeverage(
                        marketIndex, initialMarginFraction, marginMode, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.SignUpdateLeverage(
                        marketIndex, initialMarginFraction, marginMode, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.SignUpdateLeverage(
                        marketIndex, initialMarginFraction, marginMode, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.SignUpdateLeverage(
                        marketIndex, initialMarginFraction, marginMode, skipNonce, nonce, apiKeyIndex, accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// The four fee limits arrive as int and are cast to uint for every wrapper. In the default
        /// unchecked context a negative value such as -1 becomes 4294967295, so callers must keep
        /// the limits non-negative.
        /// </summary>
        internal LighterSignedTx SignApproveIntegrator(
            long integratorIndex,
            int maxPerpsTakerFee,
            int maxPerpsMakerFee,
            int maxSpotTakerFee,
            int maxSpotMakerFee,
            long approvalExpiry,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            switch (_os)
            {
                case OS.Windows:
                    return LighterSignerWindows.SignApproveIntegrator(
                        integratorIndex,
                        (uint)maxPerpsTakerFee,
                        (uint)maxPerpsMakerFee,
                        (uint)maxSpotTakerFee,
                        (uint)maxSpotMakerFee,
                        approvalExpiry,
                        skipNonce,
                        nonce,
                        apiKeyIndex,
                        accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.SignApproveIntegrator(
                        integratorIndex,
                        (uint)maxPerpsTakerFee,
                        (uint)maxPerpsMakerFee,
                        (uint)maxSpotTakerFee,
                        (uint)maxSpotMakerFee,
                        approvalExpiry,
                        skipNonce,
                        nonce,
                        apiKeyIndex,
                        accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.SignApproveIntegrator(
                        integratorIndex,
                        (uint)maxPerpsTakerFee,
                        (uint)maxPerpsMakerFee,
                        (uint)maxSpotTakerFee,
                        (uint)maxSpotMakerFee,
                        approvalExpiry,
                        skipNonce,
                        nonce,
                        apiKeyIndex,
                        accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.SignApproveIntegrator(
                        integratorIndex,
                        (uint)maxPerpsTakerFee,
                        (uint)maxPerpsMakerFee,
                        (uint)maxSpotTakerFee,
                        (uint)maxSpotMakerFee,
                        approvalExpiry,
                        skipNonce,
                        nonce,
                        apiKeyIndex,
                        accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }

        /// <summary>
        /// Passes the memo string and the route-type bytes through unchanged. On Linux, the wrapper
        /// converts skipNonce to a byte before the native call.
        /// </summary>
        internal LighterSignedTx SignTransfer(
            long toAccountIndex,
            short assetIndex,
            byte fromRouteType,
            byte toRouteType,
            long amount,
            long usdcFee,
            string memo,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            switch (_os)
            {
                case OS.Windows:
                    return LighterSignerWindows.SignTransfer(
                        toAccountIndex, assetIndex, fromRouteType, toRouteType, amount, usdcFee,
                        memo, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacSilicon:
                    return LighterSignerMacSilicon.SignTransfer(
                        toAccountIndex, assetIndex, fromRouteType, toRouteType, amount, usdcFee,
                        memo, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.MacIntel:
                    return LighterSignerMacIntel.SignTransfer(
                        toAccountIndex, assetIndex, fromRouteType, toRouteType, amount, usdcFee,
                        memo, skipNonce, nonce, apiKeyIndex, accountIndex);

                case OS.Linux:
                    return LighterSignerLinux.SignTransfer(
                        toAccountIndex, assetIndex, fromRouteType, toRouteType, amount, usdcFee,
                        memo, skipNonce, nonce, apiKeyIndex, accountIndex);

                default:
                    throw new Exception($"Unexpected OS {_os}");
            }
        }
    }
}
