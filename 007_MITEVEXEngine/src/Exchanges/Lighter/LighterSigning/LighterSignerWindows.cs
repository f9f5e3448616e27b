/*
 * Defines the managed result shapes used with the native signing library and two more platform
 * wrappers around it, one for Intel Macs and one for Windows. ManagedApiKeyResponse and
 * ManagedStrOrErr receive strings copied out of native structs. ManagedSignedTxResponse holds the
 * same fields as a native signed-transaction response. LighterSignerMacIntel has the same methods
 * and rules as the Apple Silicon signer but calls LighterNativeMacIntel. LighterSignerWindows
 * calls LighterNativeWindows and exposes client creation, auth tokens and a smaller set of signing
 * calls. In every wrapper, native strings are copied before their pointers go to the matching
 * Free, and error text is checked only after all releases.
 */
using System.Runtime.InteropServices;

namespace MITEVEX.Engine.Exchanges.Lighter.LighterSigning;

/// <summary>
/// Managed-результат GenerateAPIKey
/// </summary>
internal sealed class ManagedApiKeyResponse
{
	/// <summary>
	/// Copied from the native key pair; it is null whenever the native side returned a zero pointer
	/// for it.
	/// </summary>
	public string? PrivateKey { get; set; }
	public string? PublicKey { get; set; }
	/// <summary>
	/// Set when the native call reports an error. GenerateAPIKey does not throw, so callers must
	/// check this value before using either key.
	/// </summary>
	public string? Err { get; set; }
}

/// <summary>
/// Managed-результат Sign-операций (подпись транзакций)
/// </summary>
internal sealed class ManagedSignedTxResponse
{
	/// <summary>
	/// Init-only properties fix an instance once it is built, unlike ManagedApiKeyResponse, whose
	/// setters allow later changes.
	/// </summary>
	public byte TxType { get; init; }
	public string? TxInfo { get; init; }
	public string? TxHash { get; init; }
	public string? MessageToSign { get; init; }
	/// <summary>
	/// Carries error text alongside the other fields instead of raising it, the same way
	/// ManagedApiKeyResponse.Err does.
	/// </summary>
	public string? Err { get; init; }
}

/// <summary>
/// Managed-результат строковой операции, возвращающей строку или ошибку
/// </summary>
internal sealed class ManagedStrOrErr
{
	/// <summary>
	/// Holds the successful text of a string-or-error native call such as CreateAuthToken.
	/// </summary>
	public string? Str { get; init; }
	/// <summary>
	/// A non-empty value makes CreateAuthToken throw; null or "" counts as success.
	/// </summary>
	public string? Err { get; init; }
}

#region Mac intel

/// <summary>
/// Обёртка над нативной Lighter Signer DLL — аналог
/// lighter/signers/lighter-signer-go/signer.go (C-указатели заменены на byte[]/byte).
/// </summary>
internal class LighterSignerMacIntel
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
			LighterNativeMacIntel.NativeSignedTxResponse native)
	{
		// Strings are copied first, while the native buffers are still valid, and only then
		// released.
		var txInfo = MarshalString(native.TxInfo);
		var txHash = MarshalString(native.TxHash);
		var msgToSign = MarshalString(native.MessageToSign);
		// Gives null for a zero pointer and "" for an empty native string, and neither value
		// triggers the throw below.
		string? err = MarshalString(native.Err);

		// Only non-zero pointers are passed to LighterNativeMacIntel.Free, each exactly once.
		if (native.TxInfo != nint.Zero) LighterNativeMacIntel.Free(native.TxInfo);
		if (native.TxHash != nint.Zero) LighterNativeMacIntel.Free(native.TxHash);
		if (native.MessageToSign != nint.Zero) LighterNativeMacIntel.Free(native.MessageToSign);
		if (native.Err != nint.Zero) LighterNativeMacIntel.Free(native.Err);

		// Thrown after every release, so the error path leaves no native string allocated.
		if (!string.IsNullOrEmpty(err)) throw new Exception(err);

		return new LighterSignedTx(native.TxType, txInfo, txHash, msgToSign);
	}

	/// <summary>Читает строку вида * char, освобождает память через Free и возвращает строку</summary>
	private static string? MarshalAndFreeString(nint ptr)
	{
		// A zero pointer returns null and skips Free entirely.
		if (ptr == nint.Zero) return null;
		var result = Marshal.PtrToStringUTF8(ptr);
		LighterNativeMacIntel.Free(ptr);
		return result;
	}

	// ─── Key generation ───────────────────────────────────────────────────────

	public static ManagedApiKeyResponse GenerateAPIKey()
	{
		// A native error comes back in the result's Err instead of being thrown, so callers must
		// check it.
		var native = LighterNativeMacIntel.GenerateAPIKey();
		var result = new ManagedApiKeyResponse
		{
			PrivateKey = MarshalString(native.PrivateKey),
			PublicKey = MarshalString(native.PublicKey),
			Err = MarshalString(native.Err)
		};
		// Each non-zero pointer is released after all three copies have been taken.
		if (native.PrivateKey != nint.Zero) LighterNativeMacIntel.Free(native.PrivateKey);
		if (native.PublicKey != nint.Zero) LighterNativeMacIntel.Free(native.PublicKey);
		if (native.Err != nint.Zero) LighterNativeMacIntel.Free(native.Err);
		return result;
	}

	/// <summary>
	/// Returns the native text or null for a zero pointer; the pointer is released before
	/// returning.
	/// </summary>
	public static string? CreateClient(string url, string privateKey, int chainId,
		int apiKeyIndex, long accountIndex)
	{
		var ptr = LighterNativeMacIntel.CreateClient(url, privateKey, chainId,
			apiKeyIndex, accountIndex);
		return MarshalAndFreeString(ptr);
	}

	/// <summary>
	/// Follows the same return and release rules as CreateClient above.
	/// </summary>
	public static string? CheckClient(int apiKeyIndex, long accountIndex)
	{
		var ptr = LighterNativeMacIntel.CheckClient(apiKeyIndex, accountIndex);
		return MarshalAndFreeString(ptr);
	}

	// ─── High-level sign methods (mirror signer.go) ───────────────────────────

	public static LighterSignedTx SignChangePubKey(string pubKey, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignChangePubKey(pubKey,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price,
		bool isAsk, int orderType, int timeInForce, bool reduceOnly,
		int triggerPrice, long orderExpiry,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		// The inline ternaries give the same 1/0 encoding as BoolToByte, so all three flags follow
		// one rule.
		var native = LighterNativeMacIntel.SignCreateOrder(
			marketIndex, clientOrderIndex, baseAmount, price,
			isAsk ? (byte)1 : (byte)0,
			orderType, timeInForce,
			reduceOnly ? (byte)1 : (byte)0,
			triggerPrice, orderExpiry,
			integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCreateGroupedOrders(byte groupingType,
		LighterNativeMacIntel.NativeCreateOrderTxReq[] orders,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		// The array length is sent as the count, for example 0 for an empty array; a null array
		// fails on orders.Length before the native call.
		var native = LighterNativeMacIntel.SignCreateGroupedOrders(
			groupingType, orders, orders.Length,
			integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCancelOrder(int marketIndex, long orderIndex,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignCancelOrder(marketIndex, orderIndex,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignWithdraw(int assetIndex, int routeType, ulong amount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignWithdraw(assetIndex, routeType, amount,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCreateSubAccount(bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignCreateSubAccount(
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCancelAllOrders(int timeInForce, long time,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignCancelAllOrders(timeInForce, time,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignModifyOrder(int marketIndex, long index,
		long baseAmount, long price, long triggerPrice,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignModifyOrder(marketIndex, index,
			baseAmount, price, triggerPrice,
			integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// memo is passed to the native declaration as a string, and its marshaling is decided by that
	/// declaration rather than here.
	/// </summary>
	public static LighterSignedTx SignTransfer(long toAccountIndex, short assetIndex,
		byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignTransfer(toAccountIndex, assetIndex,
			fromRouteType, toRouteType, amount, usdcFee, memo,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignCreatePublicPool(long operatorFee,
		int initialTotalShares, long minOperatorShareRate,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignCreatePublicPool(
			operatorFee, initialTotalShares, minOperatorShareRate,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignUpdatePublicPool(long publicPoolIndex, int status,
		long operatorFee, int minOperatorShareRate, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignUpdatePublicPool(
			publicPoolIndex, status, operatorFee, minOperatorShareRate,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignMintShares(long publicPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignMintShares(publicPoolIndex, shareAmount,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignBurnShares(long publicPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignBurnShares(publicPoolIndex, shareAmount,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignUpdateLeverage(int marketIndex,
		int initialMarginFraction, int marginMode, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignUpdateLeverage(marketIndex,
			initialMarginFraction, marginMode,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// Returns the token text or throws the native error text after both pointers are released.
	/// </summary>
	public static string CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex)
	{
		var nativeResult = LighterNativeMacIntel.CreateAuthToken(deadline, apiKeyIndex, accountIndex);
		var managed = new ManagedStrOrErr
		{
			Str = MarshalString(nativeResult.Str),
			Err = MarshalString(nativeResult.Err)
		};
		// The releases come before the error check, so the throw on the next line cannot leak
		// either buffer.
		if (nativeResult.Str != nint.Zero) LighterNativeMacIntel.Free(nativeResult.Str);
		if (nativeResult.Err != nint.Zero) LighterNativeMacIntel.Free(nativeResult.Err);
		if (!string.IsNullOrEmpty(managed.Err)) throw new Exception(managed.Err);
		return managed.Str!;
	}

	/// <summary>
	/// Passes direction through unchanged; only skipNonce is converted here.
	/// </summary>
	public static LighterSignedTx SignUpdateMargin(int marketIndex, long usdcAmount, int direction,
	       bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignUpdateMargin(
			marketIndex, usdcAmount, direction, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	public static LighterSignedTx SignStakeAssets(long stakingPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignStakeAssets(
			stakingPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}


	public static LighterSignedTx SignUnstakeAssets(long stakingPoolIndex, long shareAmount,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignUnstakeAssets(
			stakingPoolIndex, shareAmount, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}



	/// <summary>
	/// The four fee limits are unsigned and pass through unchanged; only skipNonce is converted.
	/// </summary>
	public static LighterSignedTx SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee,
		uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		var native = LighterNativeMacIntel.SignApproveIntegrator(
			integratorIndex, maxPerpsTakerFee, maxPerpsMakerFee, maxSpotTakerFee, maxSpotMakerFee, approvalExpiry,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex);
		return MarshalAndFreeSignedTxResponse(native);
	}

	/// <summary>
	/// Maps true to 1 and false to 0 for every flag sent to the Intel Mac entry points.
	/// </summary>
	private static byte BoolToByte(bool value) => value ? (byte)1 : (byte)0;
}

#endregion

#region Windows

/// <summary>
/// Wraps the Windows build of the native signing library, with the same copy, free and error rules
/// as the other platform signers.
/// </summary>
internal class LighterSignerWindows
{
	/// <summary>
	/// Returns null for a zero pointer; otherwise it copies UTF-8 bytes up to the first NUL into a
	/// managed string.
	/// </summary>
	private static string? MarshalString(nint ptr) =>
		ptr != nint.Zero ? Marshal.PtrToStringUTF8(ptr) : null;

	/// <summary>
	/// Uses the same order as the Mac helpers: copy all four strings, release each non-zero
	/// pointer, then throw on non-empty error text.
	/// </summary>
	private static LighterSignedTx MarshalAndFreeSignedTxResponse(LighterNativeWindows.NativeSignedTxResponse native)
	{
		var txInfo = MarshalString(native.TxInfo);
		var txHash = MarshalString(native.TxHash);
		var msgToSign = MarshalString(native.MessageToSign);
		string? err = MarshalString(native.Err);

		if (native.TxInfo != nint.Zero) LighterNativeWindows.Free(native.TxInfo);
		if (native.TxHash != nint.Zero) LighterNativeWindows.Free(native.TxHash);
		if (native.MessageToSign != nint.Zero) LighterNativeWindows.Free(native.MessageToSign);
		if (native.Err != nint.Zero) LighterNativeWindows.Free(native.Err);

		// An Err of null or "" is treated as success, and any other text becomes the exception
		// message unchanged.
		if (!string.IsNullOrEmpty(err)) throw new Exception(err);

		return new LighterSignedTx(native.TxType, txInfo, txHash, msgToSign);
	}

	/// <summary>
	/// Performs the read-then-release sequence inline instead of through a shared helper, returning
	/// null without calling Free when the pointer is zero.
	/// </summary>
	public static string? CreateClient(string url, string privateKey, int chainId, int apiKeyIndex, long accountIndex)
	{
		var ptr = LighterNativeWindows.CreateClient(url, privateKey, chainId, apiKeyIndex, accountIndex);
		if (ptr == nint.Zero) return null;
		// The copy is taken before LighterNativeWindows.Free, because the text must be read while
		// the buffer is still valid.
		var result = Marshal.PtrToStringUTF8(ptr);
		LighterNativeWindows.Free(ptr);
		return result;
	}

	/// <summary>
	/// Returns the token text; both pointers are released before a non-empty error is thrown.
	/// </summary>
	public static string CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex)
	{
		var nativeResult = LighterNativeWindows.CreateAuthToken(deadline, apiKeyIndex, accountIndex);
		var managed = new ManagedStrOrErr
		{
			Str = MarshalString(nativeResult.Str),
			Err = MarshalString(nativeResult.Err)
		};
		// Both releases are guarded by a zero check, so a result carrying only Err releases just
		// that one pointer.
		if (nativeResult.Str != nint.Zero) LighterNativeWindows.Free(nativeResult.Str);
		if (nativeResult.Err != nint.Zero) LighterNativeWindows.Free(nativeResult.Err);
		if (!string.IsNullOrEmpty(managed.Err)) throw new Exception(managed.Err);
		return managed.Str!;
	}

	/// <summary>
	/// All three flags go through BoolToByte. The native struct is handed straight to the helper,
	/// which releases its strings even when it then throws.
	/// </summary>
	public static LighterSignedTx SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price,
		bool isAsk, int orderType, int timeInForce, bool reduceOnly,
		int triggerPrice, long orderExpiry,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		return MarshalAndFreeSignedTxResponse(LighterNativeWindows.SignCreateOrder(
			marketIndex, clientOrderIndex, baseAmount, price, BoolToByte(isAsk), orderType, timeInForce,
			BoolToByte(reduceOnly), triggerPrice, orderExpiry, integratorAccountIndex, integratorTakerFee,
			integratorMakerFee, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
	}

	/// <summary>
	/// Returns the signed cancel transaction, or throws the native error text after its buffers are
	/// released.
	/// </summary>
	public static LighterSignedTx SignCancelOrder(int marketIndex, long orderIndex,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		return MarshalAndFreeSignedTxResponse(LighterNativeWindows.SignCancelOrder(marketIndex, orderIndex,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
	}

	/// <summary>
	/// Forwards price and triggerPrice as long, unlike SignCreateOrder, which takes them as int.
	/// </summary>
	public static LighterSignedTx SignModifyOrder(int marketIndex, long index,
		long baseAmount, long price, long triggerPrice,
		long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		return MarshalAndFreeSignedTxResponse(LighterNativeWindows.SignModifyOrder(marketIndex, index,
			baseAmount, price, triggerPrice, integratorAccountIndex, integratorTakerFee, integratorMakerFee,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
	}

	/// <summary>
	/// The memo string's marshaling is set by the LighterNativeWindows declaration, not by this
	/// method.
	/// </summary>
	public static LighterSignedTx SignTransfer(long toAccountIndex, short assetIndex,
		byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		return MarshalAndFreeSignedTxResponse(LighterNativeWindows.SignTransfer(toAccountIndex, assetIndex,
			fromRouteType, toRouteType, amount, usdcFee, memo,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
	}

	/// <summary>
	/// Passes marginMode through unchanged and converts only skipNonce to a byte.
	/// </summary>
	public static LighterSignedTx SignUpdateLeverage(int marketIndex,
		int initialMarginFraction, int marginMode, bool skipNonce, long nonce,
		int apiKeyIndex, long accountIndex)
	{
		return MarshalAndFreeSignedTxResponse(LighterNativeWindows.SignUpdateLeverage(marketIndex,
			initialMarginFraction, marginMode, BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
	}

	/// <summary>
	/// Forwards the four unsigned fee limits and approvalExpiry unchanged to the Windows entry
	/// point.
	/// </summary>
	public static LighterSignedTx SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee,
		uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry,
		bool skipNonce, long nonce, int apiKeyIndex, long accountIndex)
	{
		return MarshalAndFreeSignedTxResponse(LighterNativeWindows.SignApproveIntegrator(
			integratorIndex, maxPerpsTakerFee, maxPerpsMakerFee, maxSpotTakerFee, maxSpotMakerFee, approvalExpiry,
			BoolToByte(skipNonce), nonce, apiKeyIndex, accountIndex));
	}

	/// <summary>
	/// Maps true to 1 and false to 0, the byte form every Windows entry point here takes for its
	/// flags.
	/// </summary>
	private static byte BoolToByte(bool value) => value ? (byte)1 : (byte)0;
}

#endregion
