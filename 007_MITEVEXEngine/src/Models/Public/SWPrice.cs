/*
 * Wraps a price DTO for one instrument in a mutable object with the same change tracking: each
 * setter writes to the DTO only on a real difference and then raises IsDirty, which starts true
 * and is never cleared here. GetDTO returns a copy of the DTO.
 */
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Models.Public
{
    public class SWPrice :
        ISWPrice,
        IGetDTO<SWPriceDTO>,
        IIsDirty
    {
        /// <summary>
        /// Backing DTO holding all price state; private, so every write goes through the tracked
        /// setters.
        /// </summary>
        private SWPriceDTO _dto;

        /// <summary>
        /// Starts true; consumers reset it after handling the instance.
        /// </summary>
        public bool IsDirty { get; set; } = true;

        public SWPrice()
        {
            _dto = new SWPriceDTO();
        }

        /// <summary>
        /// Uses the given DTO as backing state; a null argument makes later property access throw
        /// NullReferenceException.
        /// </summary>
        public SWPrice(SWPriceDTO dto)
        {
            _dto = dto;
        }

        public SWPrice(ExchangeName exchangeName, ExchangeSite exchangeSite, int bobId)
        {
            _dto = new SWPriceDTO();
            // These assignments go through the setters, but IsDirty is already true, so the
            // instance simply stays dirty. The symbol and the three prices keep the default DTO
            // values.
            ExchangeName = exchangeName;
            ExchangeSite = exchangeSite;
            BobId = bobId;
        }


        public int BobId
        {
            get => _dto.BobId;
            set
            {
                if (_dto.BobId != value)
                {
                    _dto.BobId = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }

        public MITEVEX.WebService.Models.ExchangeName ExchangeName
        {
            get => _dto.ExchangeName;
            set
            {
                if (_dto.ExchangeName != value)
                {
                    _dto.ExchangeName = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.WebService.Models.ExchangeSite ExchangeSite
        {
            get => _dto.ExchangeSite;
            set
            {
                if (_dto.ExchangeSite != value)
                {
                    _dto.ExchangeSite = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public string SymbolSW
        {
            get => _dto.SymbolSW;
            set
            {
                if (_dto.SymbolSW != value)
                {
                    _dto.SymbolSW = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// The three prices are optional decimals; null differs from any number, and scale-only
        /// changes such as 10.0 to 10.00 are not stored.
        /// </summary>
        public decimal? LastPrice
        {
            get => _dto.LastPrice;
            set
            {
                if (_dto.LastPrice != value)
                {
                    _dto.LastPrice = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MarkPrice
        {
            get => _dto.MarkPrice;
            set
            {
                if (_dto.MarkPrice != value)
                {
                    _dto.MarkPrice = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? IndexPrice
        {
            get => _dto.IndexPrice;
            set
            {
                if (_dto.IndexPrice != value)
                {
                    _dto.IndexPrice = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the DTO with a with-expression, so changes to the result do not reach this
        /// instance and IsDirty is unchanged.
        /// </summary>
        public SWPriceDTO GetDTO() => _dto with { };
    }
}
