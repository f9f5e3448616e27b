/*
 * Looks up small icons for exchanges and coin symbols and keeps them in static caches, so repeated
 * requests return the same Image instance. Exchange icons come from GetExchangeImage_Raw and are
 * cached per enum value by the extension overload. The object-typed overloads turn loosely typed
 * values such as grid cell data into those calls. Coin icons are resolved by GetCoinImage_Raw,
 * which falls back to a drawn placeholder for unknown symbols. GetCoinImage then scales the result
 * to the requested size and caches it per symbol and size. The caches are plain dictionaries with
 * no locking and no eviction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.Forms;
using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;

namespace Sandwich.Theming
{
    public static class ImageUtils
    {

        /// <summary>
        /// Accepts either an ExchangeName value or its name as a string; anything else, including
        /// null, falls through as default(ExchangeName), the enum's zero value. The result always
        /// goes through the cached extension overload.
        /// </summary>
        public static Image GetExchangeImage(object exchangeName)
        {
            ExchangeName _ExchangeName = default(ExchangeName);
            if (exchangeName is ExchangeName)
                _ExchangeName = (ExchangeName)exchangeName;
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
            // member, so a string like "bitmex" fails instead of mapping to an icon.
            string exch = exchangeName as string;
            if (exch != null)
                _ExchangeName = Enum.Parse<ExchangeName>(exch);

            return GetExchangeImage(_ExchangeName);
        }
        /// <summary>
        /// Builds an uncached icon for one exchange. Values with no artwork, including the enum's
        /// zero value, the explicit break cases and any value not listed, get the blank 16x16
        /// bitmap created up front. A few entries are recoloured to WhiteSmoke when the selected
        /// theme is not Light.
        /// </summary>
        public static Image GetExchangeImage_Raw(ExchangeName exchangeName)
        {
            Bitmap bmp = new Bitmap(16, 16);
            switch (exchangeName)
            {
                case ExchangeName.None:
                case ExchangeName.Binance:
                    break;
                case ExchangeName.BitMEX:
                    return Properties.Resources.BitMEX;
                case ExchangeName.Deribit:
                    return Properties.Resources.Deribit;
                case ExchangeName.Luno:
                    return Properties.Resources.Luno;
                case ExchangeName.OKX:
                    if (UserSettings.Instance.SelectedTheme != Theme.Light)
                        return ThemeIcons.ChangeColor(Properties.Resources.Okex, Color.WhiteSmoke);
                    return Properties.Resources.Okex;
                case ExchangeName.VALR:
                    return Properties.Resources.VALR;
                case ExchangeName.Trezor:
                    if (UserSettings.Instance.SelectedTheme != Theme.Light)
                        return ThemeIcons.ChangeColor(Properties.Resources.Trezor, Color.WhiteSmoke);
                    return Properties.Resources.Trezor;
                case ExchangeName.Etherscan:
                    return Properties.Resources.Etherscan;
                case ExchangeName.FTX:
                    return Properties.Resources.FTX;
                case ExchangeName.Bitfinex:
                    return Properties.Resources.Bitfinex;
                case ExchangeName.HTX:
                    return Properties.Resources.HTX;
                case ExchangeName.Bitget:
                    return Properties.Resources.Bitget;
                case ExchangeName.Zapper:
                    return Properties.Resources.Zapper;
                case ExchangeName.dYdX:
                    return Properties.Resources.dydx;
                case ExchangeName.AltCoinTrader:
                    return Properties.Resources.AltCoinTrader;
                case ExchangeName.KrakenSpot:
                    return Properties.Resources.Kraken16x16;
                case ExchangeName.FTXUS:
                    return Properties.Resources.FTXUS;
                case ExchangeName.GateIO:
                    return Properties.Resources.GateIO;
                case ExchangeName.Coinbase:
                    return Properties.Resources.Coinbase_16x16;
                case ExchangeName.UPbit:
                    return Properties.Resources.UPbit16x16;
                case ExchangeName.Delta:
                    break;
                case ExchangeName.Hyperliquid:
                    return Properties.Resources.HyperLiquid;
            }
            return bmp;
        }
        /// <summary>
        /// Entries are never removed, so a recoloured icon keeps the theme colour that was active
        /// when it was first requested.
        /// </summary>
        private static Dictionary<ExchangeName, Image> _exchangeImageCache = new Dictionary<ExchangeName, Image>();
        /// <summary>
        /// Every caller receives the same cached Image for a given exchange, so callers should not
        /// dispose or modify it. The miss path builds the icon only once per value.
        /// </summary>
        public static Image GetExchangeImage(this ExchangeName exchangeName)
        {

            if(_exchangeImageCache == null)
                return GetExchangeImage_Raw(exchangeName);

            if (!_exchangeImageCache.ContainsKey(exchangeName))
            {
                _exchangeImageCache.Add(exchangeName, GetExchangeImage_Raw(exchangeName));
            }
            return _exchangeImageCache[exchangeName];
        }


        /// <summary>
        /// Only strings reach the cache at 16x16. Any other value, including null, gets a fresh
        /// blank 16x16 bitmap that is not cached.
        /// </summary>
        public static Image GetCoinImage(object currency)
        {
            if (currency is string currencyString)
                return GetCoinImage(currencyString, 16, 16);
            return new Bitmap(16, 16);
        }
        /// <summary>
        /// Two-level cache: the outer key is the symbol exactly as passed, so "btc" and "BTC" get
        /// separate entries. The inner key is the pixel size, so the 16x16 and 20x20 versions of
        /// one symbol coexist.
        /// </summary>
        private static Dictionary<string, Dictionary<Size, Bitmap>> _coinImageCache = new Dictionary<string, Dictionary<Size, Bitmap>>();
        /// <summary>
        /// Returns null for a null or empty symbol. Otherwise it returns a cached bitmap of exactly
        /// width by height. For example, a first call for ("ETH", 20, 20) renders and stores a new
        /// 20x20 entry even if a 16x16 one already exists.
        /// </summary>
        public static Image GetCoinImage(string coin, int width = 16, int height = 16)
        {
            if (string.IsNullOrEmpty(coin))
                return null;

            Size size = new Size(width, height);
            if (_coinImageCache.ContainsKey(coin))
            {
                if (_coinImageCache[coin].ContainsKey(size))
                    return _coinImageCache[coin][size];
            }
            else
                _coinImageCache[coin] = new Dictionary<Size, Bitmap>();

            var image = GetCoinImage_Raw(coin);
            // The source image is drawn stretched into a new bitmap of the requested size, using
            // anti-aliasing and high-quality bicubic interpolation, so every cached entry has the
            // exact requested dimensions whatever the source size.
            Bitmap img = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(img))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, width, height);
            }
            // Only the scaled copy is kept, so the source image is disposed once it has been
            // drawn.
            image.Dispose();
            _coinImageCache[coin][size] = img;
            return img;
        }
        public static Image GetCoinImage2020(string coin)
        {
            return GetCoinImage(coin, 20, 20);
        }
        /// <summary>
        /// Matches the symbol case-insensitively through ToUpper, and two aliases share one image.
        /// The USD entry is recoloured to WhiteSmoke outside the Light theme. Any symbol not listed
        /// gets a generated placeholder from CreateCoinImage.
        /// </summary>
        private static Image GetCoinImage_Raw(string coin)
        {
            switch (coin.ToUpper())
            {
                case "AAVE":
                    return Properties.Resources.AAVE;
                case "ADA":
                    return Properties.Resources.ADA;
                case "ATOM":
                    return Properties.Resources.ATOM;
                case "BCH":
                    return Properties.Resources.BCH;
                case "BCHA":
                    return Properties.Resources.BCHA;
                case "BEAM":
                    return Properties.Resources.BEAM;
                case "BNB":
                    return Properties.Resources.BNB;
                case "BSV":
                    return Properties.Resources.BSV;
                case "XBT":
                case "BTC":
                    return Properties.Resources.BTC;
                case "BUSD":
                    return Properties.Resources.BUSD;
                case "CRO":
                    return Properties.Resources.CRO;
                case "CRV":
                    return Properties.Resources.CRV;
                case "DAI":
                    return Properties.Resources.DAI;
                case "DASH":
                    return Properties.Resources.DASH;
                case "DOGE":
                    return Properties.Resources.DOGE;
                case "DOT":
                    return Properties.Resources.DOT;
                case "EOS":
                    return Properties.Resources.EOS;
                case "ETC":
                    return Properties.Resources.ETC;
                case "ETH":
                    return Properties.Resources.ETH;
                case "FIL":
                    return Properties.Resources.FIL;
                case "JFI":
                    return Properties.Resources.JFI;
                case "LEO":
                    return Properties.Resources.LEO;
                case "LINK":
                    return Properties.Resources.LINK;
                case "LTC":
                    return Properties.Resources.LTC;
                case "MKR":
                    return Properties.Resources.MKR;
                case "NEO":
                    return Properties.Resources.NEO;
                case "OKB":
                    return Properties.Resources.OKB;
                case "PAX":
                    return Properties.Resources.PAX;
                case "REV":
                    return Properties.Resources.REV;
                case "RUNE":
                    return Properties.Resources.RUNE;
                case "SHIB":
                    return Properties.Resources.SHIB;
                case "SNX":
                    return Properties.Resources.SNX;
                case "SOL":
                    return Properties.Resources.SOL;
                case "SUSHI":
                    return Properties.Resources.SUSHI;
                case "TRX":
                    return Properties.Resources.TRX;
                case "TUSD":
                    return Properties.Resources.TUSD;
                case "UNI":
                    return Properties.Resources.UNI;
                case "USD":
                    if (UserSettings.Instance.SelectedTheme != Theme.Light)
                        return ThemeIcons.ChangeColor(Properties.Resources.USD, Color.WhiteSmoke);
                    return Properties.Resources.USD;
                case "USDC":
                    return Properties.Resources.USDC;
                case "USDK":
                    return Properties.Resources.USDK;
                case "USDT":
                    return Properties.Resources.USDT;
                case "VET":
                    return Properties.Resources.VET;
                case "WAVES":
                    return Properties.Resources.WAVES;
                case "WBTC":
                    return Properties.Resources.WBTC;
                case "XEC":
                    return Properties.Resources.XEC;
                case "XEM":
                    return Properties.Resources.XEM;
                case "XLM":
                    return Properties.Resources.XLM;
                case "XMR":
                    return Properties.Resources.XMR;
                case "XRP":
                    return Properties.Resources.XRP;
                case "XTZ":
                    return Properties.Resources.XTZ;
                case "YFI":
                    return Properties.Resources.YFI;
                default:
                    return CreateCoinImage(coin);
            }
        }

        /// <summary>
        /// Draws a 64x64 placeholder: a transparent background with a filled Gainsboro circle and
        /// the uppercased symbol centred in black. GetCoinImage later scales it down to the
        /// requested size.
        /// </summary>
        static Bitmap CreateCoinImage(string coin)
        {
            Bitmap bmp = new Bitmap(64, 64);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (Pen borderPen = new Pen(Color.Red, 2))
                {
                    g.Clear(Color.Transparent);

                    Rectangle MyRectangle = new Rectangle(0, 0, 64, 64);
                    g.DrawEllipse(new Pen(Color.Gainsboro), MyRectangle);
                    g.FillEllipse(new SolidBrush(Color.Gainsboro), MyRectangle);

                    StringFormat sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Alignment = StringAlignment.Center;

                    float fontSize = 6;
                    Font myFont = new Font("Segoe UI Semibold", fontSize);
                    var text = coin.ToUpper();
                    // Tries font sizes from 6 up to 20 in 0.5 steps and keeps the last one whose
                    // measured text is smaller than 64 in both width and height. For example, if
                    // 14.5 fits but 15 measures 64 wide, the text is drawn at 14.5. If even 6 does
                    // not fit, the loop breaks at once and size 6 is used.
                    for (float fs = fontSize; fs <= 20; fs += .5f)
                    {
                        var nextFont = new Font(myFont.FontFamily, fs);
                        var measure = TextRenderer.MeasureText(text, nextFont);
                        if (measure.Width >= MyRectangle.Width || measure.Height >= MyRectangle.Height)
                            break;
                        fontSize = fs;
                    }
                    myFont = new Font(myFont.FontFamily, fontSize);

                    g.DrawString(text, myFont, new SolidBrush(Color.Black), MyRectangle, sf);
                }
            }
            return bmp;
        }
    }
}
