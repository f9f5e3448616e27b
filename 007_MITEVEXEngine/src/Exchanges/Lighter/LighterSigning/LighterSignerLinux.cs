/*
 * Wraps the Linux native signing library in managed methods. Each call passes plain values to
 * LighterNativeLinux, copies any returned UTF-8 strings into managed strings, then frees the
 * native memory through LighterNativeLinux.Free. Copying must come before freeing, because the
 * pointers are invalid afterwards. Signing calls go through MarshalAndFreeSignedTxResponse, which
 * turns a non-empty native error into an exception. CreateClient and CheckClient instead return
 * the native string as given, and GenerateAPIKey puts the error in the result's Err. Booleans
 * cross the boundary as bytes 1 or 0.
 */
using System.Runtime.InteropServices;

namespace MITEVEX.Engine.Exchanges.Lighter.LighterSigning
{
    internal static class LighterSignerLinux
    {
        /// <summary>
        /// Copies a null-terminated UTF-8 string, and a zero pointer maps to null instead of
        /// throwing. It does not free anything, so callers pair it with Free.
        /// </summary>
        private static string? MarshalString(IntPtr ptr)
        {
            if (ptr != IntPtr.Zero)
            {
                return Marshal.PtrToStringUTF8(ptr);
            }
            return null;
        }

        /// <summary>
        /// Copies all four strings before freeing any pointer, and frees each non-zero pointer
        /// once. The error check runs only after freeing, so the native buffers are released even
        /// when the method throws. TxType is read straight from the struct and needs no freeing.
        /// </summary>
        private static LighterSignedTx MarshalAndFreeSignedTxResponse(LighterNativeLinux.NativeSignedTxResponse native)
        {
            string? txInfo = MarshalString(native.TxInfo);
            string? txHash = MarshalString(native.TxHash);
            string? messageToSign = MarshalString(native.MessageToSign);
            string? err = MarshalString(native.Err);

            // Each Free is guarded by a zero check, so absent fields are skipped rather than
            // passed to Free.
            if (native.TxInfo != IntPtr.Zero)
            {
                LighterNativeLinux.Free(native.TxInfo);
            }
            if (native.TxHash != IntPtr.Zero)
            {
                LighterNativeLinux.Free(native.TxHash);
            }
            if (native.MessageToSign != IntPtr.Zero)
            {
                LighterNativeLinux.Free(native.MessageToSign);
            }            
            if (native.Err != IntPtr.Zero)
            {
                LighterNativeLinux.Free(native.Err);
            }

            // Both a zero Err pointer and an empty message fall through to returning the
            // transaction.
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }

            return new LighterSignedTx(
                native.TxType,
                txInfo,
                txHash,
                messageToSign);
        }
        /// <summary>
        /// Single-pointer version of the copy-then-free pattern. A zero pointer returns null
        /// without calling Free.
        /// </summary>
        private static string? MarshalAndFreeString(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            string? result = Marshal.PtrToStringUTF8(ptr);
            LighterNativeLinux.Free(ptr);
            return result;
        }

        /// <summary>
        /// Unlike the signing calls, this does not throw on a native error. The error is returned
        /// in Err alongside whatever keys were produced, so callers must check Err.
        /// </summary>
        public static ManagedApiKeyResponse GenerateAPIKey()
        {
            var response = LighterNativeLinux.GenerateAPIKey();
            ManagedApiKeyResponse managedResponse = new ManagedApiKeyResponse();

            managedResponse.PrivateKey = MarshalString(response.PrivateKey);
            managedResponse.PublicKey = MarshalString(response.PublicKey);
            managedResponse.Err = MarshalString(response.Err);

            if (response.PrivateKey != IntPtr.Zero) LighterNativeLinux.Free(response.PrivateKey);
            if (response.PublicKey != IntPtr.Zero) LighterNativeLinux.Free(response.PublicKey);
            if (response.Err != IntPtr.Zero) LighterNativeLinux.Free(response.Err);

            return managedResponse;
        }

        /// <summary>
        /// Returns the native result string after freeing it. A native error is not turned into an
        /// exception, so the caller must inspect the returned value.
        /// </summary>
        public static string? CreateClient(string url, string privateKey, int chainId, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeString(LighterNativeLinux.CreateClient(url, privateKey, chainId, apiKeyIndex, accountIndex));
        }

        public static string? CheckClient(int apiKeyIndex, long accountIndex)
        {
            // Uses the same copy-then-free handling as CreateClient, for the given apiKeyIndex and
            // accountIndex.
            return MarshalAndFreeString(LighterNativeLinux.CheckClient(apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignChangePubKey(string pubKey, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            // The signing wrappers from here on share one shape: convert skipNonce with
            // BoolToByte, call the native export, then hand the response to
            // MarshalAndFreeSignedTxResponse.
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignChangePubKey(pubKey, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignCreateOrder(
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
            int integratorTakerFee,
            int integratorMakerFee,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            // isAsk and reduceOnly use the same 1/0 conversion, written inline. The argument
            // order, with taker fee before maker fee, must match the native declaration because
            // the values are passed by position.
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignCreateOrder(marketIndex, clientOrderIndex, baseAmount, price, isAsk ? (byte)1 : (byte)0, orderType, timeInForce, reduceOnly ? (byte)1 : (byte)0, triggerPrice, orderExpiry, integratorAccountIndex, integratorTakerFee, integratorMakerFee, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignCreateGroupedOrders(
            byte groupingType,
            LighterNativeLinux.NativeCreateOrderTxReq[] orders,
            long integratorAccountIndex,
            int integratorTakerFee,
            int integratorMakerFee,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            // The native side receives the array and its length separately, with orders.Length
            // supplying the count. A null array therefore throws before the native call is made.
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignCreateGroupedOrders(groupingType, orders, orders.Length, integratorAccountIndex, integratorTakerFee, integratorMakerFee, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignCancelOrder(int marketIndex, long orderIndex, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignCancelOrder(marketIndex, orderIndex, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        /// <summary>
        /// amount is unsigned here, so a negative value cannot be passed without an explicit cast.
        /// </summary>
        public static LighterSignedTx SignWithdraw(int assetIndex, int routeType, ulong amount, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignWithdraw(assetIndex, routeType, amount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignCreateSubAccount(bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignCreateSubAccount(BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        /// <summary>
        /// timeInForce and time are forwarded untouched; no time conversion happens here.
        /// </summary>
        public static LighterSignedTx SignCancelAllOrders(int timeInForce, long time, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignCancelAllOrders(timeInForce, time, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignModifyOrder(
            int marketIndex,
            long index,
            long baseAmount,
            long price,
            long triggerPrice,
            long integratorAccountIndex,
            int integratorTakerFee,
            int integratorMakerFee,
            bool skipNonce,
            long nonce,
            int apiKeyIndex,
            long accountIndex)
        {
            // price and triggerPrice are long in this wrapper, so callers passing int widen them
            // implicitly.
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignModifyOrder(marketIndex, index, baseAmount, price, triggerPrice, integratorAccountIndex, integratorTakerFee, integratorMakerFee, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignTransfer(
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
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignTransfer(toAccountIndex, assetIndex, fromRouteType, toRouteType, amount, usdcFee, memo, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        /// <summary>
        /// The pool and staking wrappers below differ only in the values they forward.
        /// </summary>
        public static LighterSignedTx SignCreatePublicPool(long operatorFee, int initialTotalShares, long minOperatorShareRate, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignCreatePublicPool(operatorFee, initialTotalShares, minOperatorShareRate, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignUpdatePublicPool(long publicPoolIndex, int status, long operatorFee, int minOperatorShareRate, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignUpdatePublicPool(publicPoolIndex, status, operatorFee, minOperatorShareRate, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignMintShares(long publicPoolIndex, long shareAmount, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignMintShares(publicPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignBurnShares(long publicPoolIndex, long shareAmount, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignBurnShares(publicPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignUpdateLeverage(int marketIndex, int initialMarginFraction, int marginMode, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignUpdateLeverage(marketIndex, initialMarginFraction, marginMode, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        /// <summary>
        /// Copies Str and Err, frees both, then throws if Err is non-empty. Otherwise it returns
        /// Str, which is null if the native call returned a zero Str pointer without an error.
        /// </summary>
        public static string CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex)
        {
            LighterNativeLinux.NativeStrOrErr response = LighterNativeLinux.CreateAuthToken(deadline, apiKeyIndex, accountIndex);
            ManagedStrOrErr managedResponse = new ManagedStrOrErr
            {
                Str = MarshalString(response.Str),
                Err = MarshalString(response.Err)
            };
            if (response.Str != IntPtr.Zero) LighterNativeLinux.Free(response.Str);
            if (response.Err != IntPtr.Zero) LighterNativeLinux.Free(response.Err);

            if (!string.IsNullOrEmpty(managedResponse.Err))
            {
                throw new Exception(managedResponse.Err);
            }

            return managedResponse.Str;
        }

        /// <summary>
        /// direction is forwarded as an int; this wrapper gives it no meaning.
        /// </summary>
        public static LighterSignedTx SignUpdateMargin(int marketIndex, long usdcAmount, int direction, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignUpdateMargin(marketIndex, usdcAmount, direction, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignStakeAssets(long stakingPoolIndex, long shareAmount, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignStakeAssets(stakingPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        public static LighterSignedTx SignUnstakeAssets(long stakingPoolIndex, long shareAmount, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignUnstakeAssets(stakingPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        /// <summary>
        /// Receives the fee limits already as uint, after LighterSigner's casts.
        /// </summary>
        public static LighterSignedTx SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee, uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry, bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
        {
            return MarshalAndFreeSignedTxResponse(LighterNativeLinux.SignApproveIntegrator(integratorIndex, maxPerpsTakerFee, maxPerpsMakerFee, maxSpotTakerFee, maxSpotMakerFee, approvalExpiry, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
        }

        /// <summary>
        /// Encodes true as 1 and false as 0, the form used for every bool passed to the native
        /// library in this class.
        /// </summary>
        private static byte BoolToByte(bool value)
        {
            return value ? (byte)1 : (byte)0;
        }
    }
}
