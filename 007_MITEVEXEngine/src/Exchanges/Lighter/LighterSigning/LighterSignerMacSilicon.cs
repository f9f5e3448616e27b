/*
 * Wraps the Apple Silicon build of the native signing library in static methods that take managed
 * values and return managed strings or a LighterSignedTx. Each public method turns bool flags into
 * 0/1 bytes and calls the matching LighterNativeMacSilicon entry point. It then passes the
 * returned pointers to a helper that copies them into managed strings and hands each non-zero
 * pointer to the native Free. The helper checks the error text only after that. Signing and
 * auth-token calls raise a non-empty error as an exception. Key generation returns the error
 * inside its result, and client creation and checking return the raw text or null. The class keeps
 * no state of its own, and apiKeyIndex and accountIndex are forwarded unchanged on every call.
 */
using System.Runtime.InteropServices;

namespace MITEVEX.Engine.Exchanges.Lighter.LighterSigning;

/// <summary>
/// Обёртка над нативной Lighter Signer DLL — аналог
/// lighter/signers/lighter-signer-go/signer.go (C-указатели заменены на byte[]/byte).
/// </summary>
internal class LighterSignerMacSilicon
{
	// ─── Marshaling helpers ───────────────────────────────────────────────────

	/// <summary>
	/// Читает NUL-terminated UTF-8 строку из нативной памяти,
	/// возвращает null если указатель нулевой.
	/// </summary>
	private static string? MarshalString(nint ptr) =>
		ptr != nint.Zero ? Marshal.PtrToStringUTF8(ptr) : null;

	/// <summary>Читает SignedTxResponse и освобождает ресурсы</summary>
	private static LighterSignedTx MarshalAndFreeSignedTxResponse(
			LighterNativeMacSilicon.NativeSignedTxResponse native)
	{
		// All four strings are copied before any Free call. The managed copy has to be taken while
		// the native buffers are still valid, and reading after Free would touch released memory.
		var txInfo = MarshalString(native.TxInfo);
		var txHash = MarshalString(native.TxHash);
		var msgToSign = MarshalString(native.MessageToSign);
		// A zero Err pointer gives null and an empty native string gives "". Both count as success
		// in the check below.
		string? err = MarshalString(native.Err);

		// Each pointer is released separately and only when non-zero. For example, a response with
		// only TxInfo and TxHash set makes exactly two Free calls.
		if (native.TxInfo != nint.Zero) LighterNativeMacSilicon.Free(native.TxInfo);
		if (native.TxHash != nint.Zero) LighterNativeMacSilicon.Free(native.TxHash);
		if (native.MessageToSign != nint.Zero) LighterNativeMacSilicon.Free(native.MessageToSign);
		if (native.Err != nint.Zero) LighterNativeMacSilicon.Free(native.Err);

		// The throw comes after every Free, so an error response still releases all its buffers.
		// The exception message is the native error text unchanged.
		if (!string.IsNullOrEmpty(err)) throw new Exception(err);

		// TxType is a plain value field of the native struct, so it is passed through with no copy
		// or release step.
		return new LighterSignedTx(native.TxType, txInfo, txHash, msgToSign);
	}

	/// <summary>Читает строку вида * char, освобождает память через Free и возвращает строку</summary>
	private static string? MarshalAndFreeString(nint ptr)
	{
		// A zero pointer returns null and never reaches Free.
		if (ptr == nint.Zero) return null;
		// The copy is taken before Free, in the same order the signed-transaction helper uses.
		var result = Marshal.PtrToStringUTF8(ptr);
		LighterNativeMacSilicon.Free(ptr);
		return result;
	}

	// ─── Key generation ───────────────────────────────────────────────────────

	public static ManagedApiKeyResponse GenerateAPIKey()
	{
		// Unlike the signing methods, this does not throw on a native error. Err is copied into
		// the result for the caller to inspect, and PrivateKey and PublicKey may be null.
		var native = LighterNativeMacSilicon.GenerateAPIKey();
		var result = new ManagedApiKeyResponse
		{
			PrivateKey = MarshalString(native.PrivateKey),
			PublicKey = MarshalString(native.PublicKey),
			Err = MarshalString(native.Err)
		};
		// The releases come only after the result object has copied all three strings.
		if (native.PrivateKey != nint.Zero) LighterNativeMacSilicon.Free(native.PrivateKey);
		if (native.PublicKey != nint.Zero) LighterNativeMacSilicon.Free(native.PublicKey);
		if (native.Err != nint.Zero) LighterNativeMacSilicon.Free(native.Err);
		return result;
	}

	/// <summary>
	/// Returns the text the native call produced, or null when it returns a zero pointer. The
	/// pointer is freed inside MarshalAndFreeString, so callers only ever hold the managed copy.
	/// </summary>
	public static string? CreateClient(string url, string privateKey, int chainId,
		int apiKeyIndex, long accountIndex)
	{
		var ptr = LighterNativeMacSilicon.CreateClient(url, privateKey, chainId,
			apiKeyIndex, accountIndex);
		return MarshalAndFreeString(ptr);
	}

	/// <summary>
	/// Follows the same return and release rules as CreateClient.
	/// </summary>
	public static string? CheckClient(int apiKeyIndex, long accountIndex)
	{
		var ptr = LighterNativeMacSilicon.CheckClient(apiKeyIndex, accountIndex);
		return MarshalAndFreeString(ptr);
	}

	// ─── High-level sign methods (mirror signer.go) ───────────────────────────

	public static LighterSignedTx SignChangePubKey(string pubKey, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignChangePubKey(pubKey,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// isAsk and reduceOnly are encoded inline with the same rule as BoolToByte. True becomes 1 and
	/// false becomes 0 for all three flags sent here.
	/// </summary>
	public static LighterSignedTx SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price,
		bool isAsk, int orderType, int timeInForce, bool reduceOnly,
		int triggerPrice, long orderExpiry,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignCreateOrder(
			marketIndex, clientOrderIndex, baseAmount, price,
			isAsk ? (byte)1 : (byte)0,
			orderType, timeInForce,
			reduceOnly ? (byte)1 : (byte)0,
			triggerPrice, orderExpiry,
			integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// orders.Length is sent as the element count beside the array, so three orders send a count of
	/// 3 and an empty array sends 0. A null array throws NullReferenceException on this line,
	/// before the native call.
	/// </summary>
	public static LighterSignedTx SignCreateGroupedOrders(byte groupingType,
		LighterNativeMacSilicon.NativeCreateOrderTxReq[] orders,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignCreateGroupedOrders(
			groupingType, orders, orders.Length,
			integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCancelOrder(int marketIndex, long orderIndex,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignCancelOrder(marketIndex, orderIndex,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignWithdraw(int assetIndex, int routeType, ulong amount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignWithdraw(assetIndex, routeType, amount,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCreateSubAccount(bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignCreateSubAccount(
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCancelAllOrders(int timeInForce, long time,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignCancelAllOrders(timeInForce, time,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignModifyOrder(int marketIndex, long index,
		long baseAmount, long price, long triggerPrice,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignModifyOrder(marketIndex, index,
			baseAmount, price, triggerPrice,
			integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignTransfer(long toAccountIndex, short assetIndex,
		byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignTransfer(toAccountIndex, assetIndex,
			fromRouteType, toRouteType, amount, usdcFee, memo,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCreatePublicPool(long operatorFee,
		int initialTotalShares, long minOperatorShareRate,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignCreatePublicPool(
			operatorFee, initialTotalShares, minOperatorShareRate,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignUpdatePublicPool(long publicPoolIndex, int status,
		long operatorFee, int minOperatorShareRate, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignUpdatePublicPool(
			publicPoolIndex, status, operatorFee, minOperatorShareRate,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignMintShares(long publicPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignMintShares(publicPoolIndex, shareAmount,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignBurnShares(long publicPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignBurnShares(publicPoolIndex, shareAmount,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignUpdateLeverage(int marketIndex,
		int initialMarginFraction, int marginMode, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignUpdateLeverage(marketIndex,
			initialMarginFraction, marginMode,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// Returns the token text. A non-empty native error is raised as an exception once both
	/// pointers have been released.
	/// </summary>
	public static string CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex)
	{
		var nativeResult = LighterNativeMacSilicon.CreateAuthToken(deadline, apiKeyIndex, accountIndex);
		var managed = new ManagedStrOrErr
		{
			Str = MarshalString(nativeResult.Str),
			Err = MarshalString(nativeResult.Err)
		};
		// Both pointers are released after the managed copies and before the error check, so the
		// throw path leaves nothing allocated.
		if (nativeResult.Str != nint.Zero) LighterNativeMacSilicon.Free(nativeResult.Str);
		if (nativeResult.Err != nint.Zero) LighterNativeMacSilicon.Free(nativeResult.Err);
		if (!string.IsNullOrEmpty(managed.Err)) throw new Exception(managed.Err);
		// The error check above has already passed at this point, so Str is handed back as copied.
		return managed.Str!;
	}

	public static LighterSignedTx SignUpdateMargin(int marketIndex, long usdcAmount, int direction,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignUpdateMargin(
			marketIndex, usdcAmount, direction, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignStakeAssets(long stakingPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignStakeAssets(
			stakingPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}


	public static LighterSignedTx SignUnstakeAssets(long stakingPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignUnstakeAssets(
			stakingPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}



	public static LighterSignedTx SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee,
		uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacSilicon.SignApproveIntegrator(
			integratorIndex, maxPerpsTakerFee, maxPerpsMakerFee, maxSpotTakerFee, maxSpotMakerFee, approvalExpiry,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// Maps true to 1 and false to 0, the byte form the native entry points take for skipNonce and
	/// the other flags.
	/// </summary>
	private static byte BoolToByte(bool value) => value ? (byte)1 : (byte)0;
}
