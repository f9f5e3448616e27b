using System.Runtime.InteropServices;

namespace MITEVEX.Engine.Exchanges.Lighter.LighterSigning;

/// <summary>
/// Result of a signing call, copied out of native memory by the platform signers.
/// </summary>
internal sealed class LighterSignedTx
{
	public byte TxType { get; }
	public string? TxInfo { get; set; }
	public string? TxHash { get; }
	public string? MessageToSign { get; }

	public LighterSignedTx(byte txType, string? txInfo, string? txHash, string? messageToSign)
	{
		TxType = txType;
		TxInfo = txInfo;
		TxHash = txHash;
		MessageToSign = messageToSign;
	}
}

/// <summary>
/// Layouts shared by every build of the native signing library; strings are UTF-8 pointers freed
/// through the library's Free.
/// </summary>
internal abstract class LighterNative
{
	[StructLayout(LayoutKind.Sequential)]
	public struct NativeSignedTxResponse
	{
		public byte TxType;
		public nint TxInfo;
		public nint TxHash;
		public nint MessageToSign;
		public nint Err;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NativeStrOrErr
	{
		public nint Str;
		public nint Err;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NativeApiKeyResponse
	{
		public nint PrivateKey;
		public nint PublicKey;
		public nint Err;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NativeCreateOrderTxReq
	{
		public byte MarketIndex;
		public long ClientOrderIndex;
		public long BaseAmount;
		public uint Price;
		public byte IsAsk;
		public byte Type;
		public byte TimeInForce;
		public byte ReduceOnly;
		public uint TriggerPrice;
		public long OrderExpiry;
	}
}

/// <summary>
/// Entry points of the native signing library built for Windows x64.
/// </summary>
internal sealed class LighterNativeWindows : LighterNative
{
	private const string Lib = "lighter-signer-windows-amd64.dll";

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeApiKeyResponse GenerateAPIKey();

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CreateClient(string url, string privateKey, int chainId, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CheckClient(int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeStrOrErr CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignChangePubKey(string pubKey, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price, byte isAsk, int orderType, int timeInForce, byte reduceOnly, int triggerPrice, long orderExpiry, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateGroupedOrders(byte groupingType, NativeCreateOrderTxReq[] orders, int len, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelOrder(int marketIndex, long orderIndex, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignWithdraw(int assetIndex, int routeType, ulong amount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateSubAccount(byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelAllOrders(int timeInForce, long time, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignModifyOrder(int marketIndex, long index, long baseAmount, long price, long triggerPrice, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignTransfer(long toAccountIndex, short assetIndex, byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreatePublicPool(long operatorFee, int initialTotalShares, long minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdatePublicPool(long publicPoolIndex, int status, long operatorFee, int minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignMintShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignBurnShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignStakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUnstakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateLeverage(int marketIndex, int initialMarginFraction, int marginMode, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateMargin(int marketIndex, long usdcAmount, int direction, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee, uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern void Free(nint ptr);
}

/// <summary>
/// Entry points of the native signing library built for Linux x64.
/// </summary>
internal sealed class LighterNativeLinux : LighterNative
{
	private const string Lib = "lighter-signer-linux-amd64.so";

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeApiKeyResponse GenerateAPIKey();

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CreateClient(string url, string privateKey, int chainId, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CheckClient(int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeStrOrErr CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignChangePubKey(string pubKey, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price, byte isAsk, int orderType, int timeInForce, byte reduceOnly, int triggerPrice, long orderExpiry, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateGroupedOrders(byte groupingType, NativeCreateOrderTxReq[] orders, int len, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelOrder(int marketIndex, long orderIndex, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignWithdraw(int assetIndex, int routeType, ulong amount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateSubAccount(byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelAllOrders(int timeInForce, long time, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignModifyOrder(int marketIndex, long index, long baseAmount, long price, long triggerPrice, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignTransfer(long toAccountIndex, short assetIndex, byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreatePublicPool(long operatorFee, int initialTotalShares, long minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdatePublicPool(long publicPoolIndex, int status, long operatorFee, int minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignMintShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignBurnShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignStakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUnstakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateLeverage(int marketIndex, int initialMarginFraction, int marginMode, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateMargin(int marketIndex, long usdcAmount, int direction, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee, uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern void Free(nint ptr);
}

/// <summary>
/// Entry points of the native signing library built for macOS on Apple silicon.
/// </summary>
internal sealed class LighterNativeMacSilicon : LighterNative
{
	private const string Lib = "lighter-signer-darwin-arm64.dylib";

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeApiKeyResponse GenerateAPIKey();

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CreateClient(string url, string privateKey, int chainId, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CheckClient(int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeStrOrErr CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignChangePubKey(string pubKey, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price, byte isAsk, int orderType, int timeInForce, byte reduceOnly, int triggerPrice, long orderExpiry, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateGroupedOrders(byte groupingType, NativeCreateOrderTxReq[] orders, int len, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelOrder(int marketIndex, long orderIndex, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignWithdraw(int assetIndex, int routeType, ulong amount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateSubAccount(byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelAllOrders(int timeInForce, long time, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignModifyOrder(int marketIndex, long index, long baseAmount, long price, long triggerPrice, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignTransfer(long toAccountIndex, short assetIndex, byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreatePublicPool(long operatorFee, int initialTotalShares, long minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdatePublicPool(long publicPoolIndex, int status, long operatorFee, int minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignMintShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignBurnShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignStakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUnstakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateLeverage(int marketIndex, int initialMarginFraction, int marginMode, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateMargin(int marketIndex, long usdcAmount, int direction, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee, uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern void Free(nint ptr);
}

/// <summary>
/// Entry points of the native signing library built for macOS on Intel.
/// </summary>
internal sealed class LighterNativeMacIntel : LighterNative
{
	private const string Lib = "lighter-signer-darwin-amd64.dylib";

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeApiKeyResponse GenerateAPIKey();

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CreateClient(string url, string privateKey, int chainId, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern nint CheckClient(int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeStrOrErr CreateAuthToken(long deadline, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignChangePubKey(string pubKey, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateOrder(int marketIndex, long clientOrderIndex, long baseAmount, int price, byte isAsk, int orderType, int timeInForce, byte reduceOnly, int triggerPrice, long orderExpiry, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateGroupedOrders(byte groupingType, NativeCreateOrderTxReq[] orders, int len, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelOrder(int marketIndex, long orderIndex, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignWithdraw(int assetIndex, int routeType, ulong amount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreateSubAccount(byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCancelAllOrders(int timeInForce, long time, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignModifyOrder(int marketIndex, long index, long baseAmount, long price, long triggerPrice, long integratorAccountIndex, int integratorTakerFee, int integratorMakerFee, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignTransfer(long toAccountIndex, short assetIndex, byte fromRouteType, byte toRouteType, long amount, long usdcFee, string memo, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignCreatePublicPool(long operatorFee, int initialTotalShares, long minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdatePublicPool(long publicPoolIndex, int status, long operatorFee, int minOperatorShareRate, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignMintShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignBurnShares(long publicPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignStakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUnstakeAssets(long stakingPoolIndex, long shareAmount, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateLeverage(int marketIndex, int initialMarginFraction, int marginMode, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignUpdateMargin(int marketIndex, long usdcAmount, int direction, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern NativeSignedTxResponse SignApproveIntegrator(long integratorIndex, uint maxPerpsTakerFee, uint maxPerpsMakerFee, uint maxSpotTakerFee, uint maxSpotMakerFee, long approvalExpiry, byte skipNonce, long nonce, int apiKeyIndex, long accountIndex);

	[DllImport(Lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public static extern void Free(nint ptr);
}
