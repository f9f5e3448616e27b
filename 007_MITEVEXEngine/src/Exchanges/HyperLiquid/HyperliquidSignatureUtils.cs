/*
 * Builds Hyperliquid exchange actions and signs them with an Ethereum key. Order, cancel, amend,
 * leverage, margin and account-setting requests are created as detail objects with fixed type
 * strings. CreateAndSignAction takes one such object, draws a strictly increasing nonce, and
 * hashes the MessagePack-serialized details together with that nonce and an optional vault
 * address. It wraps the hash in EIP-712 typed data and signs the encoded result with secp256k1.
 * The signature, nonce and vault address are returned inside a single action object. The nonce
 * counter is shared instance state guarded by a semaphore, so all callers of one instance draw
 * from one sequence.
 */
using Nethereum.ABI.EIP712;
using Nethereum.Hex.HexConvertors.Extensions;
using Nethereum.Signer;
using Nethereum.Util;
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;
using MITEVEX.Models.Interfaces;
using MessagePack;
using MessagePack.Resolvers;
using System.IO;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    /// <summary>
    /// Apart from the nonce counter, each method builds its output only from its arguments, so one
    /// instance can be shared by all callers that need increasing nonces.
    /// </summary>
    public class HyperliquidSignatureUtils
    {
        /// <summary>
        /// Holds the last nonce handed out. It starts at zero, so the first call simply returns the
        /// current time in milliseconds.
        /// </summary>
        private ulong _lastNonce = 0;
        /// <summary>
        /// Allows one nonce update at a time, so the read-compare-write on the nonce counter cannot
        /// interleave between concurrent callers.
        /// </summary>
        private SemaphoreSlim _nonceSemaphore = new(1);
        public HyperliquidSignatureUtils(ILogger logger)
        {
            Logger = logger;
        }
        public ILogger Logger { get; }

        /// <summary>
        /// Returns a millisecond timestamp that is always above the previous result. For example,
        /// with the last nonce at 1000 and the clock also at 1000, the result is 1001; if the clock
        /// reads 1500, the result is 1500.
        /// </summary>
        private async Task<ulong> GetNextNonce()
        {
            try
            {
                await _nonceSemaphore.WaitAsync();
                ulong now = Convert.ToUInt64(SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());
                // Taking the larger of the clock and last+1 keeps nonces unique even when several
                // calls land in the same millisecond or the clock steps backwards.
                _lastNonce = Math.Max(now, _lastNonce + 1);
                return _lastNonce;
            }
            catch (Exception ex)
            {
                // On failure the previous nonce is returned unchanged, so a caller can receive a
                // value that was already used.
                await Logger.Error(ex, nameof(GetNextNonce));
                return _lastNonce;
            }
            finally
            {
                _nonceSemaphore?.Release();
            }
        }

        /// <summary>
        /// Builds a fresh options object on each call, with only the standard resolver in the
        /// composite.
        /// </summary>
        private MessagePackSerializerOptions? GetOptions()
        {
            return MessagePackSerializerOptions.Standard.WithResolver(CompositeResolver.Create(
                              StandardResolver.Instance
                          ));
        }

        /// <summary>
        /// Produces a hex Keccak-256 digest over three concatenated parts. The first is the
        /// MessagePack bytes of the action. The second is the nonce as 8 big-endian bytes. The
        /// third is a single 0 byte when there is no vault, or a 1 byte followed by the raw vault
        /// address bytes.
        /// </summary>
        private string ComputeActionHash(HyperLiquidOrderActionDetailsBase action, string vaultAddress, ulong nonce)
        {
            var msgPackBytes = MessagePackSerializer.Typeless.Serialize(action, GetOptions());
            // BitConverter uses machine byte order, so on little-endian hosts the bytes are
            // reversed to give a fixed big-endian layout. For example, nonce 1 becomes 00 00 00 00
            // 00 00 00 01.
            var nonceBytes = BitConverter.GetBytes(nonce);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(nonceBytes);

            using var stream = new MemoryStream();

            // Write msgpack
            stream.Write(msgPackBytes, 0, msgPackBytes.Length);
            // Write nonce
            stream.Write(nonceBytes, 0, nonceBytes.Length);

            // Write vault address marker and data if present
            if (string.IsNullOrEmpty(vaultAddress))
            {
                stream.WriteByte(0);
            }
            else
            {
                stream.WriteByte(1);
                // An optional 0x prefix is removed before decoding, so both prefixed and bare hex
                // addresses give the same bytes.
                var vaultBytes = HexStringToByteArray(vaultAddress.StartsWith("0x") ? vaultAddress[2..] : vaultAddress);
                stream.Write(vaultBytes, 0, vaultBytes.Length);
            }

            // Calculate final hash
            var keccak = new Sha3Keccack();
            // The digest is returned as a hex string. CreateL1ActionTypedData turns it back into
            // 32 bytes.
            return keccak.CalculateHash(stream.ToArray()).ToHex();
        }

        /// <summary>
        /// Wraps the action hash in an EIP-712 message of primary type Agent. Its two fields are a
        /// source string chosen by network and the hash as the bytes32 connectionId.
        /// </summary>
        private TypedData<Domain> CreateL1ActionTypedData(
            string hash,
            bool isMainnet)
        {
            // The domain values are fixed for every action this class signs. They do not depend on
            // isMainnet; only the source field does.
            var domain = new Domain()
            {
                Name = "Exchange",
                Version = "1",
                ChainId = 1337,
                VerifyingContract = "0x0000000000000000000000000000000000000000"
            };

            var message = new MemberValue[]
            {
               new MemberValue
               {
                   // The source is "a" when isMainnet is true and "b" otherwise, so the same
                   // action yields a different signature on each network.
                   TypeName = "string",
                   Value = isMainnet ? "a" : "b"
               },
               new MemberValue
               {
                   TypeName = "bytes32",
                   Value = hash.StartsWith("0x") ? HexStringToByteArray(hash.TrimStart('0', 'x')) : HexStringToByteArray(hash)
               }
            };

            // The member order in each type description must match the order of the values in
            // message. EIP-712 encoding hashes fields in the declared order.
            var typedData = new TypedData<Domain>
            {
                Domain = domain,
                Types = new Dictionary<string, MemberDescription[]>
                {
                    {
                        "Agent",
                        new[]
                        {
                            new MemberDescription { Name = "source", Type = "string" },
                            new MemberDescription { Name = "connectionId", Type = "bytes32" }
                        }
                    },
                    {
                        "EIP712Domain",
                        new[]
                        {
                            new MemberDescription { Name = "name", Type = "string" },
                            new MemberDescription { Name = "version", Type = "string" },
                            new MemberDescription { Name = "chainId", Type = "uint256" },
                            new MemberDescription { Name = "verifyingContract", Type = "address" }
                        }
                    }
                },
                PrimaryType = "Agent",
                Message = message
            };

            return typedData;
        }

        /// <summary>
        /// The nonce is drawn once and used both inside the signed hash and in the returned action,
        /// so the two always match. The vault address is handled the same way. privateKeyHex is
        /// parsed by EthECKey for each call.
        /// </summary>
        public async Task<TAction> CreateAndSignAction<TAction, TDetails>(
            string privateKeyHex, TDetails actionDetails,
            string vaultAddress, bool isMainnet) where TAction : HyperLiquidOrderAction<TDetails>, new() where TDetails : HyperLiquidOrderActionDetailsBase
        {
            var nonce = await GetNextNonce();
            var wallet = new EthECKey(privateKeyHex);

            // Signature is computed inside the initializer, after the nonce has already been
            // awaited, so signing itself runs synchronously.
            var action = new TAction
            {
                Action = actionDetails,
                Nonce = nonce,
                Signature = SignL1Action(
                    wallet,
                    actionDetails,
                    vaultAddress,
                    nonce,
                    isMainnet),
                VaultAddress = vaultAddress
            };

            return action;
        }

        /// <summary>
        /// Chains the hashing steps. It computes the action hash, builds typed data around it,
        /// encodes it per EIP-712 and hashes the encoding with Keccak-256. It then signs that
        /// digest and returns r and s as 0x-prefixed hex and v as the first byte of the recovery
        /// value.
        /// </summary>
        private HyperLiquidSignatureResult SignL1Action(
            EthECKey wallet,
            HyperLiquidOrderActionDetailsBase action,
            string vaultAddress,
            ulong nonce,
            bool isMainnet)
        {
            // Compute action hash
            var hash = ComputeActionHash(action, vaultAddress, nonce);

            // Create typed data
            var typedData = CreateL1ActionTypedData(hash, isMainnet);

            var encoder = new Eip712TypedDataEncoder();
            byte[] encodedData = encoder.EncodeTypedData(typedData);
            byte[] hashData = new Sha3Keccack().CalculateHash(encodedData);

            var signature = wallet.SignAndCalculateV(hashData);

            return new HyperLiquidSignatureResult
            {
                R = "0x" + signature.R.ToHex(),
                S = "0x" + signature.S.ToHex(),
                V = signature.V[0]
            };
        }

        /// <summary>
        /// Converts a decimal to a string with at most 8 fractional digits and no trailing zeros.
        /// For example, 1.5 formats to "1.50000000" and trims to "1.5". 100 becomes "100.00000000",
        /// then "100.", then "100", because the decimal point stops the trim before integer zeros.
        /// </summary>
        private string FloatToWire(decimal value)
        {
            string rounded = value.ToString("F8", CultureInfo.InvariantCulture); // Format to 8 decimal places
            if (rounded == "-0")
                rounded = "0";

            // Normalize to remove unnecessary trailing zeros
            rounded = rounded.TrimEnd('0');
            // This runs only after TrimEnd, so a whole number keeps its integer digits and loses
            // just the bare point.
            if (rounded.EndsWith(".")) // Clean up if we removed all decimal places
                rounded = rounded.TrimEnd('.');

            return rounded;
        }

        /// <summary>
        /// Price and size pass through FloatToWire, so digits beyond the eighth decimal are rounded
        /// away before the order is serialized and hashed.
        /// </summary>
        public HyperLiquidOrder CreateOrderWire(
            int assetId,
            bool isBuy,
            decimal size,
            decimal price,
            bool reduceOnly,
            HyperLiquidOrderType orderType,
            string? cloid = null)
        {
            var wireOrder = new HyperLiquidOrder
            {
                Asset = assetId,
                IsBuy = isBuy,
                LimitPrice = FloatToWire(price),
                Size = FloatToWire(size),
                ReduceOnly = reduceOnly,
                Type = orderType,
                ClientOrderId = cloid
            };

            return wireOrder;
        }

        /// <summary>
        /// Every place-order variant here sends its orders with grouping "na".
        /// </summary>
        public HyperLiquidPlaceOrderActionDetails CreatePlaceOrderAction(List<HyperLiquidOrder> orders)
        {
            var action = new HyperLiquidPlaceOrderActionDetails
            {
                Type = "order",
                Orders = orders,
                Grouping = "na"
            };

            return action;
        }

        /// <summary>
        /// Same as CreatePlaceOrderAction, but with a fixed integer builder value of 4.
        /// </summary>
        public HyperLiquidPlaceOrderActionWithBuilderDetails CreatePlaceOrderWithBuilderAction(List<HyperLiquidOrder> orders)
        {
            var action = new HyperLiquidPlaceOrderActionWithBuilderDetails
            {
                Type = "order",
                Orders = orders,
                Grouping = "na",
                Builder = 4
            };

            return action;
        }

        /// <summary>
        /// The builder is given as an address plus a fee whose unit, per the parameter name, is
        /// tenths of a basis point.
        /// </summary>
        public HyperLiquidPlaceOrderActionDetailsWithBuilderFee CreatePlaceOrderWithBuilderActionWithBuilderFee(List<HyperLiquidOrder> orders, string address, int feeInTenthsOfABp)
        {
            var action = new HyperLiquidPlaceOrderActionDetailsWithBuilderFee
            {
                Type = "order",
                Orders = orders,
                Grouping = "na",
                Builder = new HyperliquidBuilder { Builder = address, Fee = feeInTenthsOfABp }
            };

            return action;
        }

        public HyperLiquidCancelOrderActionDetails CreateCancelOrderAction(List<HyperLiquidCancelOrder> orders)
        {
            var action = new HyperLiquidCancelOrderActionDetails
            {
                Type = "cancel",
                Cancels = orders
            };

            return action;
        }

        /// <summary>
        /// The replacement order is paired with the exchange order id it modifies.
        /// </summary>
        public HyperLiquidAmendOrderActionDetails CreateAmendOrderAction(HyperLiquidOrder order, ulong orderId)
        {
            var action = new HyperLiquidAmendOrderActionDetails
            {
                Type = "modify",
                OrderID = orderId,
                Order = order
            };

            return action;
        }

        /// <summary>
        /// Chain name and signature chain id are fixed here. The nonce is a parameter, not drawn
        /// from GetNextNonce.
        /// </summary>
        public HyperLiquidApproveAgentActionDetails CreateApproveAgentAction(string agentAddress, string agentName, ulong nonce)
        {
            var action = new HyperLiquidApproveAgentActionDetails
            {
                Type = "approveAgent",
                HyperliquidChain = "Mainnet",
                SignatureChainId = "0x2d49",
                AgentAddress = agentAddress,
                AgentName = agentName,
                Nonce = nonce
            };

            return action;
        }

        public HyperLiquidUpdateLeverageActionDetails CreateUpdateLeverageAction(int index, bool isCross, int leverage)
        {
            var action = new HyperLiquidUpdateLeverageActionDetails
            {
                Type = "updateLeverage",
                Asset = index,
                IsCross = isCross,
                Leverage = leverage,
            };

            return action;
        }

        /// <summary>
        /// IsBuy is always set to true; only the asset index and notional vary.
        /// </summary>
        public HyperLiquidUpdateIsolatedMarginActionDetails CreateUpdateIsolatedMarginAction(int index, int notional)
        {
            var action = new HyperLiquidUpdateIsolatedMarginActionDetails
            {
                Type = "updateIsolatedMargin",
                Asset = index,
                IsBuy = true,
                Notional = notional
            };

            return action;
        }

        public HyperLiquidDexAbstractionActionDetails CreateDexAbstractionAction()
        {
            var action = new HyperLiquidDexAbstractionActionDetails
            {
                Type = "agentEnableDexAbstraction"
            };

            return action;
        }

        public HyperLiquidUserAbstractionAgentActionDetails CreateDisableAbstractionAgentAction()
        {
            var action = new HyperLiquidUserAbstractionAgentActionDetails
            {
                Type = "agentSetAbstraction",
                Abstraction = "i"  // disabled
            };

            return action;
        }

        public HyperLiquidUserAbstractionAgentActionDetails CreateEnableUnifiedAccountAgentAction()
        {
            var action = new HyperLiquidUserAbstractionAgentActionDetails
            {
                Type = "agentSetAbstraction",
                Abstraction = "u"  // unifiedAccount
            };

            return action;
        }

        public HyperLiquidUserAbstractionAgentActionDetails CreateEnablePortfolioMarginAccountAgentAction()
        {
            var action = new HyperLiquidUserAbstractionAgentActionDetails
            {
                Type = "agentSetAbstraction",
                Abstraction = "p"  // portfolioMargin
            };

            return action;
        }

        /// <summary>
        /// The user-level variants use full words for the abstraction value, unlike the agent-level
        /// variants above, which use single letters.
        /// </summary>
        public HyperLiquidUserAbstractionAgentActionDetails CreateDisableAbstractionUserAction()
        {
            var action = new HyperLiquidUserAbstractionAgentActionDetails
            {
                Type = "userSetAbstraction",
                Abstraction = "disabled"
            };

            return action;
        }

        public HyperLiquidUserAbstractionAgentActionDetails CreateEnableUnifiedAccountUserAction()
        {
            var action = new HyperLiquidUserAbstractionAgentActionDetails
            {
                Type = "userSetAbstraction",
                Abstraction = "unifiedAccount"
            };

            return action;
        }

        public HyperLiquidUserAbstractionAgentActionDetails CreateEnablePortfolioMarginAccountUserAction()
        {
            var action = new HyperLiquidUserAbstractionAgentActionDetails
            {
                Type = "userSetAbstraction",
                Abstraction = "portfolioMargin"
            };

            return action;
        }

        /// <summary>
        /// Decodes each pair of hex characters into one byte, so the output length is half the
        /// input length. For example, "0aff" gives bytes 0x0A and 0xFF. The input must not carry a
        /// 0x prefix.
        /// </summary>
        private byte[] HexStringToByteArray(string hex)
        {
            int length = hex.Length;
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
    }
}
