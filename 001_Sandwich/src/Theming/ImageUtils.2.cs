/*
 * Resolves and caches small icons for exchanges and coins. Exchange requests, given either as an
 * enum value or as a name string, go through GetExchangeImage, which keeps one image per exchange
 * built by GetExchangeImage_Raw. Coin requests go through GetCoinImage. It keys a two-level cache
 * on the exact coin string and the target Size, takes the source from GetCoinImage_Raw (an
 * uppercase resource lookup that falls back to CreateCoinImage), and redraws that source at the
 * requested size. Both caches are static and nothing removes entries from them, so callers share
 * the same image instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.Properties;

namespace Sandwich.Theming
{
    public class ImageUtils
    {
        /// <summary>
        /// The outer key is the coin string exactly as passed, with its case kept. The inner key is
        /// the pixel size, and each stored bitmap is the scaled copy, not the resource image.
        /// </summary>
        private static Dictionary<string,Dictionary<Size,Bitmap>> _coinImageCache = new Dictionary<string,Dictionary<Size,Bitmap>>();
        private static Dictionary<ExchangeName, Image> _exchangeImageCache = new Dictionary<ExchangeName, Image>();

        public static Image GetExchangeImage(object exchangeName)
        {
            // Only an ExchangeName or a string is converted. Any other type, including null,
            // leaves eName at the enum's default value.
            ExchangeName eName = default;
            if (exchangeName is ExchangeName)
            {
                eName = (ExchangeName)exchangeName; 
            }
            if (exchangeName is string)
            { 
                // Enum.Parse matches names case-sensitively here and throws ArgumentException for
                // a string that names no member.
                eName = Enum.Parse<ExchangeName>((string)exchangeName);
            }      
            return GetExchangeImage(eName);
        }

        public static Image GetExchangeImage_Raw(ExchangeName exchangeName)
        {
            // Exchanges with no listed resource, including the cases that break below, fall
            // through to this empty 16x16 bitmap.
            Bitmap bitmap = new Bitmap(16, 16);
            switch (exchangeName)
            {
                case ExchangeName.BitMEX:
                    return Resources.BitMEX;

                case ExchangeName.Deribit:
                    return Resources.Deribit;

                case ExchangeName.Luno:
                    return Resources.Luno;

                case ExchangeName.OKEx:
                    // Outside the Default theme, the OKEx icon is passed through
                    // ThemeIcons.ChangeColor with WhiteSmoke. Because the result is cached, this
                    // happens only on the first fetch.
                    if (UserSettings.Instance.SelectedTheme != Theme.Default)
                        return ThemeIcons.ChangeColor(Resources.Okex, Color.WhiteSmoke);
                    return Resources.Okex;

                case ExchangeName.VALR:
                    return Resources.VALR;

                case ExchangeName.BybitTest:
                    return Resources.BybitTest;

                case ExchangeName.BinanceTest:
                    return Resources.BinanceTest;

                case ExchangeName.TREZOR:
                    if (UserSettings.Instance.SelectedTheme != Theme.Default)
                        return ThemeIcons.ChangeColor(Resources.Trezor, Color.WhiteSmoke);
                    return Resources.Trezor;

                case ExchangeName.Etherscan:
                    return Resources.Etherscan;

                case ExchangeName.FTX:
                    return Resources.FTX;

                case ExchangeName.SSH:
                    return Resources.key_icon;

                case ExchangeName.Bitfinex:
                    return Resources.Bitfinex;

                
                // These market variants break out of the switch and therefore receive the blank
                // bitmap.
                case ExchangeName.Binance_USDM:
                case ExchangeName.Binance_COINM:
                    break;

                case ExchangeName.Huobi_USDM:
                case ExchangeName.Huobi_COINM:
                    break;

                case ExchangeName.Huobi:
                    return Resources.Huobi;

                case ExchangeName.Bybit_USDT:
                    break;

                case ExchangeName.EthereumAddress:
                    return Resources.EthereumAddress;

                case ExchangeName.DYDX:
                    return Resources.dydx;

                case ExchangeName.AltCoinTrader:
                    return Resources.AltCoinTrader;

                case ExchangeName.Kraken:
                    return Resources.Kraken16x16;

                case ExchangeName.Binance_TUSDM:
                    break;

                case ExchangeName.FTXUS:
                    return Resources.FTXUS;

                case ExchangeName.Bybit_COINM:
                case ExchangeName.Bybit_USDC:
                    break;


                case ExchangeName.Coinbase:
                    return Resources.Coinbase_16x16;
            }
            return bitmap;
        }

        public static Image GetExchangeImage(ExchangeName exchangeName)
        {
            if (_exchangeImageCache == null)
                return GetExchangeImage_Raw(exchangeName);
            // The first image built for an exchange is stored and returned on every later call. A
            // theme-dependent icon therefore keeps the theme that was active at that first call.
            if (!_exchangeImageCache.ContainsKey(exchangeName))
                _exchangeImageCache.Add(exchangeName, GetExchangeImage_Raw(exchangeName));
            return _exchangeImageCache[exchangeName];
        }

        /// <summary>
        /// Only strings are looked up, at 16x16. Any other object, or null, yields a new blank
        /// 16x16 bitmap that is not cached.
        /// </summary>
        public static Image GetCoinImage(object currency)
        {
            string c = currency as string;
            if (c != null)
                return GetCoinImage(c, 16, 16);
            return new Bitmap(16, 16);
        }

        public static Image GetCoinImage(string coin, int width = 16, int height = 16)
        {
            // A null or empty coin returns null rather than a blank image, unlike the object
            // overload.
            if (string.IsNullOrEmpty(coin))
                return null;

           Size size = new Size(width, height);

            // On the first request for a coin, its inner dictionary is created so the store at the
            // end can index it directly.
            if (_coinImageCache.ContainsKey(coin))
            {
                if (_coinImageCache[coin].ContainsKey(size))
                    return _coinImageCache[coin][size];
            }
            else _coinImageCache[coin] = new Dictionary<Size,Bitmap>();

            // For example, the first GetCoinImage("ETH", 20, 20) call gets Resources.ETH, draws it
            // bicubically into a new 20x20 bitmap and stores it under "ETH" and 20x20. A later
            // identical call returns that same bitmap.
            Image img = GetCoinImage_Raw(coin);          
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.Bicubic;
                graphics.DrawImage(img, 0, 0, width, height);
            }

            // The source is disposed after drawing, so only the scaled copy is kept. Callers
            // receive the cached bitmap itself, and disposing it would leave a disposed image in
            // the cache.
            img.Dispose();

            _coinImageCache[coin][size] = bitmap;
            return bitmap;
        }

        public static Image GetCoinImage2020(string coin)
        {
            // A fixed 20x20 request that shares the same cache as the 16x16 default.
            return GetCoinImage(coin, 20, 20);
        }

        private static Image GetCoinImage_Raw(string coin)
        {
            // Uppercasing makes the resource match case-insensitive, but the cache above still
            // treats "eth" and "ETH" as separate keys.
            switch (coin.ToUpper())
            {
                case "AAVE":
                    return Resources.AAVE;
                case "ADA":
                    return Resources.ADA;
                case "ATOM":
                    return Resources.ATOM;
                case "BCH":
                    return Resources.BCH;
                case "BCHA":
                    return Resources.BCHA;
                case "BEAM":
                    return Resources.BEAM;
                case "BNB":
                    return Resources.BNB;
                case "BSV":
                    return Resources.BSV;
                // XBT and BTC map to the same icon.
                case "XBT":
                case "BTC":
                    return Resources.BTC;
                case "BUSD":
                    return Resources.BUSD;
                case "CRO":
                    return Resources.CRO;
                case "CRV":
                    return Resources.CRV;
                case "DAI":
                    return Resources.DAI;
                case "DASH":
                    return Resources.DASH;
                case "DOGE":
                    return Resources.DOGE;
                case "DOT":
                    return Resources.DOT;
                case "EOS":
                    return Resources.EOS;
                case "ETC":
                    return Resources.ETC;
                case "ETH":
                    return Resources.ETH;
                case "FIL":
                    return Resources.FIL;
                case "JFI":
                    return Resources.JFI;
                case "LEO":
                    return Resources.LEO;
                case "LINK":
                    return Resources.LINK;
                case "LTC":
                    return Resources.LTC;
                case "MKR":
                    return Resources.MKR;
                case "NEO":
                    return Resources.NEO;
                case "OKB":
                    return Resources.OKB;
                case "PAX":
                    return Resources.PAX;
                case "REV":
                    return Resources.REV;
                case "RUNE":
                    return Resources.RUNE;
                case "SHIB":
                    return Resources.SHIB;
                case "SNX":
                    return Resources.SNX;
                case "SOL":
                    return Resources.SOL;
                case "SUSHI":
                    return Resources.SUSHI;
                case "TRX":
                    return Resources.TRX;
                case "TUSD":
                    return Resources.TUSD;
                case "UNI":
                    return Resources.UNI;
                case "USD":
                    // Under any non-Default theme, the USD icon is recolored with WhiteSmoke
                    // before GetCoinImage scales and caches it.
                    if (UserSettings.Instance.SelectedTheme != Theme.Default)
                        return ThemeIcons.ChangeColor(Resources.USD, Color.WhiteSmoke);
                    return Resources.USD;
                case "USDC":
                    return Resources.USDC;
                case "USDK":
                    return Resources.USDK;
                case "USDT":
                    return Resources.USDT;
                case "VET":
                    return Resources.VET;
                case "WAVES":
                    return Resources.WAVES;
                case "WBTC":
                    return Resources.WBTC;
                case "XEC":
                    return Resources.XEC;
                case "XEM":
                    return Resources.XEM;
                case "XLM":
                    return Resources.XLM;
                case "XMR":
                    return Resources.XMR;
                case "XRP":
                    return Resources.XRP;
                case "XTZ":
                    return Resources.XTZ;
                case "YFI":
                    return Resources.YFI;
                default:
                    // Coins with no bundled resource get a generated badge showing their uppercase
                    // ticker.
                    return CreateCoinImage(coin);
            }
        }

        private static Bitmap CreateCoinImage(string coin)
        {
            // The badge is generated at 64x64, and GetCoinImage then scales it to the requested
            // size.
            Bitmap bitmap = new Bitmap(64, 64);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (Pen p = new Pen(Color.Red, 2))
                {
                    g.Clear(Color.Transparent);
                    Rectangle rect = new Rectangle(0, 0, 64, 64);
                    // A light gray circle fills the whole square. The corners stay transparent
                    // from the Clear call.
                    g.DrawEllipse(new Pen(Color.Gainsboro), rect);
                    g.FillEllipse(new SolidBrush(Color.Gainsboro), rect);

                    StringFormat sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Alignment = StringAlignment.Center;

                    float fontSize = 6;
                    Font font = new Font("Segoe UI Semibold", fontSize);
                    string s = coin.ToUpper();

                    // The loop keeps the largest size, in 0.5 steps from 6 to 20, whose measured
                    // text is below 64 in both width and height. For example, if 14.5 fits but 15
                    // measures 64 wide, the loop stops and 14.5 is used. If even 6 does not fit, 6
                    // is kept.
                    for (float size = fontSize; size <= 20; size += 0.5F)
                    {
                        Font testFont = new Font(font.FontFamily, size);
                        Size textSize = TextRenderer.MeasureText(s, testFont);
                        if (textSize.Width >= rect.Width || textSize.Height >= rect.Height)
                            break;
                        fontSize = size;
                    }
                    font = new Font(font.FontFamily, fontSize);

                    // The centered StringFormat places the ticker in the middle of the circle's
                    // bounding rectangle.
                    g.DrawString(s, font, new SolidBrush(Color.Black), rect, sf);
                }
            }

            return bitmap;
        }
    }
}
