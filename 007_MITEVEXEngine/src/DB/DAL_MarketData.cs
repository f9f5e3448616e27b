/*
 * Reads and writes market data in a MySQL database: candles, best bid/offer rows, order book
 * snapshots and a derived premium series. Every public method builds its own connection from the
 * _connectionString property, opens it just before executing and disposes it on return, so calls
 * share no state and need no particular order. Single-row writes call stored procedures, while
 * batch writes build one multi-row parameterized INSERT whose parameter names carry the row index.
 * Reads map each result row by column position through ConversionHelper.ParseInto into DTO or
 * model objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MySqlConnector;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.DB
{
    public class DAL_MarketData
    {
        /// <summary>
        /// Each method opens its own connection, and the pool caps them at 5. Further concurrent
        /// calls wait until a connection is returned. Server, port, user, password and database
        /// come from the MarketData* app settings, else this machine's marketdata database.
        /// </summary>
        private string _connectionString
        {
            get
            {
                // Read again on every access, so a changed app setting takes effect on the next
                // call. A missing MarketDataUser or MarketDataPassword adds empty text, since
                // concatenating null with a string yields the other string.
                var settings = System.Configuration.ConfigurationManager.AppSettings;
                return "server="
                    + (settings["MarketDataServer"] ?? "127.0.0.1")
                    + ";port="
                    + (settings["MarketDataPort"] ?? "3306")
                    + ";user=" + settings["MarketDataUser"]
                    + ";password=" + settings["MarketDataPassword"]
                    + ";database=" + (settings["MarketDataDatabase"] ?? "marketdata") + ";"
                    + "max pool size = 5;";
            }
        }

        /// <summary>
        /// Returns the newest StartDateTimeUTC stored for one exchange, symbol and interval.
        /// DateTime.MaxValue is returned only if the reader yields no row at all. MAX over no
        /// matching rows still yields one row, holding NULL, and that value goes to ParseInto.
        /// </summary>
        public async Task<DateTime> GetLastCandle(ExchangeName exchangeName, string symbolSW, Interval interval)
        {
            var lastCandleDateTime = DateTime.MaxValue;

            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql =
                    "SELECT " +
                    "   MAX(StartDateTimeUTC) " + 
                    "FROM " +
                    "   marketdata.marketcandles " +
                    "WHERE " +
                    "   exchangename = @exchangeName " +
                    "   and symbol = @symbol " +
                    "   and swinterval = @interval;";

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;
                    // The exchange is bound as its integer value, so the enum is cast first.
                    command.Parameters.AddWithValue("@exchangeName", (int)exchangeName);
                    command.Parameters.AddWithValue("@symbol", symbolSW);
                    command.Parameters.AddWithValue("@interval", interval);

                    // The connection is opened only after the command is fully prepared, so a
                    // pooled connection is held just for the query.
                    await connection.OpenAsync();
                    using (IDataReader dataReader = await command.ExecuteReaderAsync())
                    {
                        if (dataReader.Read())
                        {
                            var values = new object[1];

                            // GetValues copies the single MAX column into the one-slot array.
                            dataReader.GetValues(values);
                            lastCandleDateTime = ConversionHelper.ParseInto<DateTime>(values[0]);
                        }
                    }
                }
            }
            return lastCandleDateTime;
        }

        /// <summary>
        /// Writes one candle through the spUpsertCandle stored procedure with explicitly typed
        /// parameters. The parameter names must match the procedure's own parameters.
        /// </summary>
        public async Task UpsertCandle(MarketCandleDTO candle)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql = "spUpsertCandle";

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    // Single-row procedure calls get 10 seconds, against 30 for the batch
                    // statements.
                    command.CommandTimeout = 10;
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Add("@exchangeName", MySqlDbType.Int32).Value = (int)candle.ExchangeName;
                    command.Parameters.Add("@symbol", MySqlDbType.VarString).Value = candle.SymbolSW;
                    command.Parameters.Add("@swInterval", MySqlDbType.Int32).Value = candle.Interval;
                    command.Parameters.Add("@startDateTimeUTC", MySqlDbType.DateTime).Value = candle.StartDateTimeUTC;
                    command.Parameters.Add("@candleOpen", MySqlDbType.Decimal).Value = candle.Open;
                    command.Parameters.Add("@high", MySqlDbType.Decimal).Value = candle.High;
                    command.Parameters.Add("@low", MySqlDbType.Decimal).Value = candle.Low;
                    command.Parameters.Add("@candleClose", MySqlDbType.Decimal).Value = candle.Close;
                    command.Parameters.Add("@volume", MySqlDbType.Decimal).Value = candle.Volume;

                    await connection.OpenAsync();
                    await command.ExecuteNonQueryAsync();
                }
            }
        }

        public async Task UpsertMarketCandles(List<MarketCandleDTO> candles)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("INSERT INTO marketcandles (`ExchangeName`, `Symbol`, `SWInterval`, `StartDateTimeUTC`, `CandleOpen`, `High`, `Low`, `CandleClose`, `Volume`) VALUES ");
                for (int i = 0; i < candles.Count; i++)
                {
                    // The comma goes before every tuple but the first, so the list has no trailing
                    // separator.
                    if (i > 0)
                    {
                        sql.Append(",");
                    }
                    // Placeholders are named only by index here. The values are bound as
                    // parameters below, so candle data never enters the SQL text.
                    sql.Append("(@exchangeName" + i + ", @symbol" + i + ", @swInterval" + i + ", @startDateTimeUTC" + i + ", @candleOpen" + i + ", @high" + i + ", @low" + i + ", @candleClose" + i + ", @volume" + i + ")");
                }
                // When a tuple collides with an existing unique key, only the price and volume
                // columns are overwritten. Exchange, symbol, interval and start time stay as they
                // are. VALUES(col) refers to the value that tuple tried to insert.
                sql.Append(" ON DUPLICATE KEY UPDATE `CandleOpen` = VALUES(`CandleOpen`), `High` =  VALUES(`High`), `Low` =  VALUES(`Low`), `CandleClose` =  VALUES(`CandleClose`), `Volume` =  VALUES(`Volume`)");
                sql.Append(";");

                string commandText = sql.ToString();

                using (MySqlCommand command = new MySqlCommand(commandText, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;

                    // This loop must use the same index suffixes as the text loop above, because
                    // each placeholder needs a parameter of exactly that name.
                    for (int i = 0; i < candles.Count; i++)
                    {
                        command.Parameters.AddWithValue("@exchangeName" + i, (int)candles[i].ExchangeName);
                        command.Parameters.AddWithValue("@symbol" + i, candles[i].SymbolSW);
                        // Interval is cast to its integer value here, unlike the uncast enum bound
                        // in GetLastCandle and GetMarketCandles.
                        command.Parameters.AddWithValue("@swInterval" + i, (int)candles[i].Interval);
                        command.Parameters.AddWithValue("@startDateTimeUTC" + i, candles[i].StartDateTimeUTC);
                        command.Parameters.AddWithValue("@candleOpen" + i, candles[i].Open);
                        command.Parameters.AddWithValue("@high" + i, candles[i].High);
                        command.Parameters.AddWithValue("@low" + i, candles[i].Low);
                        command.Parameters.AddWithValue("@candleClose" + i, candles[i].Close);
                        command.Parameters.AddWithValue("@volume" + i, candles[i].Volume);
                    }

                    await connection.OpenAsync();
                    await command.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Writes one best bid/offer row through spUpsertBBO. The symbol here is the exchange's own
        /// SymbolExchange, not the SymbolSW used for candles, and the size currency type is bound
        /// as its integer value.
        /// </summary>
        public async Task UpsertBBO(BBODTO bbo)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql = "spUpsertBBO";

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 10;
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.AddWithValue("@exchangeName", (int)bbo.ExchangeName);
                    command.Parameters.AddWithValue("@symbol", bbo.SymbolExchange);
                    command.Parameters.AddWithValue("@dateTimeUTC", bbo.DateTimeUTC);
                    command.Parameters.AddWithValue("@sizeCurrencyType", (int)bbo.SizeCurrencyType);
                    command.Parameters.AddWithValue("@bid", bbo.Bid);
                    command.Parameters.AddWithValue("@bidSize", bbo.BidSize);
                    command.Parameters.AddWithValue("@offer", bbo.Offer);
                    command.Parameters.AddWithValue("@offerSize", bbo.OfferSize);

                    await connection.OpenAsync();
                    await command.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Inserts a batch of best bid/offer rows with one multi-row INSERT, built the same way as
        /// UpsertMarketCandles with eight indexed parameters per row. There is no ON DUPLICATE KEY
        /// clause, so if a row collides with a unique key in the table, the whole statement fails
        /// instead of updating.
        /// </summary>
        public async Task InsertBBOs(List<BBODTO> bbos)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("INSERT INTO BBOs (`ExchangeName`, `Symbol`, `DateTimeUTC`, `SizeCurrencyType`, `Bid`, `BidSize`, `Offer`, `OfferSize`) VALUES ");
                for (int i = 0; i < bbos.Count; i++)
                {
                    if (i > 0)
                    {
                        sql.Append(",");
                    }
                    sql.Append("(@exchangeName" + i + ", @symbol" + i + ", @dateTimeUTC" + i + ", @sizeCurrencyType" + i + ", @bid" + i + ", @bidSize" + i + ", @offer" + i + ", @offerSize" + i + ")");
                }

                sql.Append(";");

                string commandText = sql.ToString();

                using (MySqlCommand command = new MySqlCommand(commandText, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;

                    for (int i = 0; i < bbos.Count; i++)
                    {
                        command.Parameters.AddWithValue("@exchangeName" + i, (int)bbos[i].ExchangeName);
                        command.Parameters.AddWithValue("@symbol" + i, bbos[i].SymbolExchange);
                        command.Parameters.AddWithValue("@dateTimeUTC" + i, bbos[i].DateTimeUTC);
                        command.Parameters.AddWithValue("@sizeCurrencyType" + i, (int)bbos[i].SizeCurrencyType);
                        command.Parameters.AddWithValue("@bid" + i, bbos[i].Bid);
                        command.Parameters.AddWithValue("@bidSize" + i, bbos[i].BidSize);
                        command.Parameters.AddWithValue("@offer" + i, bbos[i].Offer);
                        command.Parameters.AddWithValue("@offerSize" + i, bbos[i].OfferSize);
                    }

                    await connection.OpenAsync();
                    await command.ExecuteNonQueryAsync();
                }
            }
        }

        public async Task InsertOrderbookSnapshot(OrderBookSnapshot orderBookSnapshot)
        {
            // -1 marks that no Id has been read yet. It is checked after the first command has
            // run.
            int orderBookMasterId = -1;
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                // The INSERT and the follow-up SELECT run as one batch. The SELECT finds the new
                // row by matching exchange, symbol, size and time, and ORDER BY Id desc LIMIT 1
                // picks the newest when earlier rows share those values. CurrencyType is not part
                // of the match.
                string sqlMaster =
                    "INSERT INTO OrderBookMaster" +
                    "(" +
                    "    `ExchangeName`," +
                    "    `Symbol`," +
                    "    `OrderBookSize`," +
                    "    `CurrencyType`," +
                    "    `DateTimeUTC`" +
                    ")" +                
                    "VALUES" +
                    "(" +
                    "    @exchangeName," +
                    "    @symbol," +
                    "    @orderBookSize," +
                    "    @currencyType," +
                    "    @dateTimeUTC" +
                    ");" +

                    "SELECT" +
                    "    obm.Id " +
                    "FROM" +
                    "    OrderBookMaster obm " +
                    "WHERE" +
                    "    obm.ExchangeName = @exchangeName and" +
                    "    obm.Symbol = @symbol and " +
                    "    obm.OrderBookSize = @orderBookSize and " +
                    "    obm.DateTimeUTC = @dateTimeUTC " +
                    "ORDER BY Id desc " +
                    "LIMIT 1; ";

                // Created without a using block so the same variable can later hold the second
                // command. Each try/finally disposes whichever command the variable holds at that
                // point.
                MySqlCommand command = new MySqlCommand(sqlMaster, connection);
                try
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;

                    command.Parameters.AddWithValue("@exchangeName", (int)orderBookSnapshot.ExchangeName);
                    command.Parameters.AddWithValue("@symbol", orderBookSnapshot.SymbolExchange);
                    command.Parameters.AddWithValue("@orderBookSize", orderBookSnapshot.OrderBookSize);
                    command.Parameters.AddWithValue("@currencyType", (int)orderBookSnapshot.CurrencyType);
                    command.Parameters.AddWithValue("@dateTimeUTC", orderBookSnapshot.DateTimeUTC);

                    await connection.OpenAsync();
                
                    using (IDataReader reader = await command.ExecuteReaderAsync())
                    {
                        if (reader.Read())
                        {
                            var values = new object[1];
                            reader.GetValues(values);

                            // The Id from the first returned row becomes the OrderBookMasterId of
                            // every entry written below.
                            orderBookMasterId = ConversionHelper.ParseInto<int>(values[0]);
                        }
                        else
                        {
                            // No row back means the SELECT did not find the master row, so the
                            // method stops before writing any entries.
                            throw new Exception("Problem saving OrderBookSnapshot to the Database.");
                        }
                    }
                }
                finally
                {
                    if (command != null)
                    {
                        command.Dispose();
                    }
                }

                // Catches a read-back value that parsed to -1. A missing row has already thrown
                // above.
                if (orderBookMasterId == -1)
                {
                    throw new Exception("Problem saving OrderBookSnapshot to the Database - orderBookMasterId did not return a valid Id.");
                }

                // Snapshots with OrderBookSize above 100 throw here. The master row from the first
                // statement is already in the table at this point, and no entries are written for
                // it.
                if (orderBookSnapshot.OrderBookSize > 100)
                {
                    throw new Exception("OrderBookSnaphot is quite large. Come test if saving this size works fine or consider saving a smaller orderbook.");
                }
                StringBuilder sqlEntry = new StringBuilder();
                sqlEntry.Append("INSERT INTO OrderBookEntry (`OrderBookMasterId`,`Bid`, `Price`, `Size`) VALUES ");

                // Bids and offers get one tuple each, numbered continuously: with 3 bids and 2
                // offers the indices run from 0 to 4. Every tuple shares the single
                // @orderBookMasterId parameter.
                for (int i = 0; i < orderBookSnapshot.Bids.Count + orderBookSnapshot.Offers.Count; i++)
                {
                    if (i > 0)
                    {
                        sqlEntry.Append(",");
                    }
                    sqlEntry.Append("(@orderBookMasterId, @bid" + i + ", @price" + i + ", @size" + i + ")");
                }
                sqlEntry.Append(";");

                string sqlEntryString = sqlEntry.ToString();

                command = new MySqlCommand(sqlEntryString, connection);

                try
                {

                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;

                    // Bound once and reused by every tuple.
                    command.Parameters.AddWithValue("@orderBookMasterId", orderBookMasterId);

                    // Bids take indices 0 to Bids.Count - 1, with @bid set to true.
                    for (int i = 0; i < orderBookSnapshot.Bids.Count; i++)
                    {
                        command.Parameters.AddWithValue("@bid" + i, true);
                        command.Parameters.AddWithValue("@price" + i, orderBookSnapshot.Bids[i].Price);
                        command.Parameters.AddWithValue("@size" + i, orderBookSnapshot.Bids[i].Size);
                    }

                    // Offers continue from Bids.Count with @bid false. Subtracting Bids.Count maps
                    // an index back to its Offers position: with 3 bids, index 3 reads Offers[0]
                    // and index 4 reads Offers[1].
                    for (int i = orderBookSnapshot.Bids.Count; i < orderBookSnapshot.Bids.Count + orderBookSnapshot.Offers.Count; i++)
                    {
                        command.Parameters.AddWithValue("@bid" + i, false);
                        command.Parameters.AddWithValue("@price" + i, orderBookSnapshot.Offers[i - orderBookSnapshot.Bids.Count].Price);
                        command.Parameters.AddWithValue("@size" + i, orderBookSnapshot.Offers[i - orderBookSnapshot.Bids.Count].Size);
                    }

                    // The connection is still open from the first statement, so no second
                    // OpenAsync is needed.
                    await command.ExecuteNonQueryAsync();
                }
                finally
                {
                    if (command != null)
                    {
                        command.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Lists order book master rows, adding a WHERE condition only for each filter that is set.
        /// ExchangeName is skipped when it is the enum default or has the integer value -2. The
        /// symbol is skipped when null or empty, and the time range unless both ends are
        /// non-default. Passing all defaults returns every master row.
        /// </summary>
        public async Task<List<OrderBookMaster>> GetOrderBookMaster(ExchangeName exchangeName, string symbol, DateTime startDateTime, DateTime endDateTime)
        {
            List<OrderBookMaster> orderBookMasters = new List<OrderBookMaster>();

            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql =
                    "SELECT" +
                    "    `Id`," +
                    "    `ExchangeName`," +
                    "    `Symbol`," +
                    "    `OrderBookSize`," +
                    "    `CurrencyType`," +
                    "    `DateTimeUTC`" +
                    "FROM OrderBookMaster obm ";

                // Conditions are collected here and joined once, so any subset of filters yields a
                // valid WHERE clause.
                List<string> sqlWheres = new List<string>();

                // The same tests decide both the SQL text and the parameters below. Changing one
                // without the other leaves a placeholder unbound or adds a parameter the SQL never
                // uses.
                if (exchangeName != default(ExchangeName) && (int)exchangeName != -2)
                {
                    sqlWheres.Add("obm.ExchangeName = @exchangeName ");
                }

                if (!String.IsNullOrEmpty(symbol))
                {
                    sqlWheres.Add("obm.Symbol = @symbol ");
                }

                if (startDateTime != default(DateTime) && endDateTime != default(DateTime))
                {
                    // BETWEEN includes both ends of the range.
                    sqlWheres.Add("obm.DateTimeUTC between @startDateTime and @endDateTime ");
                }

                if (sqlWheres.Count > 0)
                {
                    sql += " WHERE ";
                    sql += string.Join(" and ", sqlWheres);
                }

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;

                    if (exchangeName != default(ExchangeName) && (int)exchangeName != -2)
                    {
                        command.Parameters.AddWithValue("@exchangeName", (int)exchangeName);
                    }

                    if (!String.IsNullOrEmpty(symbol))
                    {
                        command.Parameters.AddWithValue("@symbol", symbol);
                    }

                    if (startDateTime != default(DateTime) && endDateTime != default(DateTime))
                    {
                        command.Parameters.AddWithValue("@startDateTime", startDateTime);
                        command.Parameters.AddWithValue("@endDateTime", endDateTime);
                    }

                    await connection.OpenAsync();

                    using (IDataReader dataReader = await command.ExecuteReaderAsync())
                    {
                        while (dataReader.Read())
                        {
                            // The order of the SELECT list fixes these positions: Id,
                            // ExchangeName, Symbol, OrderBookSize, CurrencyType, DateTimeUTC.
                            var values = new object[6];
                            dataReader.GetValues(values);

                            OrderBookMaster orderBookMaster = new OrderBookMaster();
                            orderBookMaster.Id = ConversionHelper.ParseInto<int>(values[0]);
                            // Stored integers are turned back into enums by a cast. An integer
                            // with no named member still casts without error.
                            orderBookMaster.ExchangeName = (ExchangeName)ConversionHelper.ParseInto<int>(values[1]);
                            orderBookMaster.Symbol = ConversionHelper.ParseInto<string>(values[2]);
                            orderBookMaster.OrderBookSize = ConversionHelper.ParseInto<int>(values[3]);
                            orderBookMaster.CurrencyType = (CurrencyType)ConversionHelper.ParseInto<int>(values[4]);
                            orderBookMaster.DateTimeUTC = ConversionHelper.ParseInto<DateTime>(values[5]);

                            orderBookMasters.Add(orderBookMaster);
                        }
                    }
                }
            }

            return orderBookMasters;
        }

        /// <summary>
        /// Returns every entry of one snapshot, bids and offers together, in whatever order the
        /// database yields them. The Bid flag written by InsertOrderbookSnapshot tells the two
        /// sides apart.
        /// </summary>
        public async Task<List<DBOrderBookEntry>> GetBidsAndOffers(int orderBookMasterId)
        {
            List<DBOrderBookEntry> orderBookEntries = new List<DBOrderBookEntry>();
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql = "SELECT" +
                                    "    `Id`," +
                                    "    `OrderBookMasterId`," +
                                    "    `Bid`," +
                                    "    `Price`," +
                                    "    `Size`" +
                                    "FROM OrderBookEntry obe " +
                                    "WHERE" +
                                    "    obe.OrderBookMasterId = @orderBookMasterId;";

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;
                    command.Parameters.AddWithValue("@orderBookMasterId", orderBookMasterId);

                    await connection.OpenAsync();

                    using (IDataReader dataReader = await command.ExecuteReaderAsync())
                    {
                        while (dataReader.Read())
                        {
                            var values = new object[5];
                            dataReader.GetValues(values);

                            DBOrderBookEntry orderBookEntry = new DBOrderBookEntry();
                            orderBookEntry.Id = ConversionHelper.ParseInto<int>(values[0]);
                            orderBookEntry.OrderBookMasterId = ConversionHelper.ParseInto<int>(values[1]);
                            // Bid is read as bool, matching the true and false written for bids
                            // and offers on insert.
                            orderBookEntry.Bid = ConversionHelper.ParseInto<bool>(values[2]);
                            orderBookEntry.Price = ConversionHelper.ParseInto<decimal>(values[3]);
                            orderBookEntry.Size = ConversionHelper.ParseInto<decimal>(values[4]);

                            orderBookEntries.Add(orderBookEntry);
                        }
                    }
                }
            }

            return orderBookEntries;
        }

        /// <summary>
        /// Reads candles with optional exchange, symbol and time filters, built the same way as in
        /// GetOrderBookMaster. Here the interval condition is always added, and each time bound
        /// applies on its own. Start is inclusive and end is exclusive, so the consecutive windows
        /// 00:00 to 01:00 and 01:00 to 02:00 never return the same candle.
        /// </summary>
        public async Task<List<MarketCandleDTO>> GetMarketCandles(ExchangeName exchangeName, string symbolSW, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {
            List<MarketCandleDTO> marketCandles = new List<MarketCandleDTO>();

            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql =
                    "SELECT" +
                    "    `ExchangeName`," +
                    "    `Symbol`," +
                    "    `SWInterval`," +
                    "    `StartDateTimeUTC`," +
                    "    `CandleOpen`," +
                    "    `High`," +
                    "    `Low`," +
                    "    `CandleClose`," +
                    "    `Volume`" +
                    "FROM MarketCandles mc ";

                List<string> sqlWheres = new List<string>();

                if (exchangeName != default(ExchangeName) && (int)exchangeName != -2)
                {
                    sqlWheres.Add("mc.ExchangeName = @exchangeName ");
                }

                if (!String.IsNullOrEmpty(symbolSW))
                {
                    sqlWheres.Add("mc.Symbol = @symbol ");
                }
                
                // Always present, so the WHERE clause is never empty and the Count check below
                // always passes.
                sqlWheres.Add("mc.SWInterval = @interval ");
                if (startDateTime != default(DateTime))
                {
                    sqlWheres.Add("mc.StartDateTimeUTC >= @startDateTime  ");
                }

                if (endDateTime != default(DateTime))
                {
                    sqlWheres.Add("mc.StartDateTimeUTC < @endDateTime ");
                }

                if (sqlWheres.Count > 0)
                {
                    sql += " WHERE ";
                    sql += string.Join(" and ", sqlWheres);
                }

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;

                    if (exchangeName != default(ExchangeName) && (int)exchangeName != -2)
                    {
                        command.Parameters.AddWithValue("@exchangeName", (int)exchangeName);
                    }

                    if (!String.IsNullOrEmpty(symbolSW))
                    {
                        command.Parameters.AddWithValue("@symbol", symbolSW);
                    }

                    // Bound unconditionally to match the interval condition, which is always
                    // present.
                    command.Parameters.AddWithValue("@interval", interval);

                    if (startDateTime != default(DateTime))
                    {
                        command.Parameters.AddWithValue("@startDateTime", startDateTime);
                    }

                    if (endDateTime != default(DateTime))
                    {
                        command.Parameters.AddWithValue("@endDateTime", endDateTime);
                    }

                    await connection.OpenAsync();

                    using (IDataReader dataReader = await command.ExecuteReaderAsync())
                    {
                        while (dataReader.Read())
                        {
                            // The nine positions follow the order of the SELECT list.
                            var values = new object[9];
                            dataReader.GetValues(values);

                            MarketCandleDTO marketCandle = new MarketCandleDTO();
                            marketCandle.ExchangeName = (ExchangeName)ConversionHelper.ParseInto<int>(values[0]);
                            marketCandle.SymbolSW = ConversionHelper.ParseInto<string>(values[1]);
                            marketCandle.Interval = (Interval)ConversionHelper.ParseInto<int>(values[2]);
                            marketCandle.StartDateTimeUTC = ConversionHelper.ParseInto<DateTime>(values[3]);
                            marketCandle.Open = ConversionHelper.ParseInto<decimal>(values[4]);
                            marketCandle.High = ConversionHelper.ParseInto<decimal>(values[5]);
                            marketCandle.Low = ConversionHelper.ParseInto<decimal>(values[6]);
                            marketCandle.Close = ConversionHelper.ParseInto<decimal>(values[7]);
                            marketCandle.Volume = ConversionHelper.ParseInto<decimal>(values[8]);

                            marketCandles.Add(marketCandle);
                        }
                    }
                }
            }

            return marketCandles;
        }

        /// <summary>
        /// Averages the premium series over a window of 1.2 times the requested minutes, rounded by
        /// Math.Round, so 60 gives 72 and 10 gives 12. It returns null unless at least
        /// lookbackMinutes rows come back. When enough rows exist, every row in the widened window
        /// is averaged, not only the newest lookbackMinutes.
        /// </summary>
        public async Task<decimal?> GetAverageSpread(int lookbackMinutes)
        {
            int realLookbackMinutes = (int)Math.Round(lookbackMinutes * 1.2);
            List<ZAPremium> premia = new List<ZAPremium>();

            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                // Three copies of marketcandles are joined on the same start time: a for
                // BTC-PERPETUAL, b for BTCZAR and c for USD/ZAR, each with interval 1 and its
                // given exchange value. Because the WHERE clause tests columns of b and c, rows
                // where either join finds nothing drop out, leaving only minutes that have all
                // three candles. Premium is b's close divided by a's close times c's close, minus
                // one: with a = 20000, c = 18 and b = 378000, 378000 / 360000 - 1 = 0.05.
                string sql = @"SELECT
                                            a.StartDateTimeUTC,
	                                        b.CandleClose / (a.CandleClose * c.CandleClose) - 1 as 'Premium'
                                        FROM
	                                        marketdata.marketcandles a
		                                        LEFT JOIN 
			                                        marketdata.marketcandles b
                                                        on a.StartDateTimeUTC = b.StartDateTimeUTC
		                                        LEFT JOIN 
			                                        marketdata.marketcandles c
                                                        on a.StartDateTimeUTC = c.StartDateTimeUTC 
                                        WHERE
	                                        a.ExchangeName = '2'
                                            and a.Symbol = 'BTC-PERPETUAL'
                                            and a.SWInterval = 1
                                            and a.StartDateTimeUTC > @startDate 
                                            and b.ExchangeName = '5'
                                            and b.Symbol = 'BTCZAR'
                                            and b.SWInterval = 1
                                            and b.StartDateTimeUTC > @startDate 
                                            and c.ExchangeName = '14'
                                            and c.Symbol = 'USD/ZAR'
                                            and c.SWInterval = 1
                                            and c.StartDateTimeUTC > @startDate
                                        ORDER BY
	                                        a.StartDateTimeUTC;";

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;
                    // The window start is taken from SWDateTime.UTCNow, and the query keeps only
                    // candles strictly after it.
                    command.Parameters.AddWithValue("@startDate", SWDateTime.UTCNow.AddMinutes(-1 * realLookbackMinutes));

                    await connection.OpenAsync();

                    using (IDataReader dataReader = await command.ExecuteReaderAsync())
                    {
                        while (dataReader.Read())
                        {
                            var values = new object[2];
                            dataReader.GetValues(values);

                            ZAPremium zAPremium = new ZAPremium();
                            zAPremium.StartDateTimeUTC = ConversionHelper.ParseInto<DateTime>(values[0]);
                            zAPremium.Premium = ConversionHelper.ParseInto<decimal>(values[1]);

                            premia.Add(zAPremium);
                        }
                    }
                }
            }

            // premia.Count counts joined minutes, not minutes in the window. With a lookback of
            // 60, at least 60 minutes in the 72-minute window must have all three candles.
            if (premia.Count >= lookbackMinutes)
            {
                // If lookbackMinutes is zero or less, an empty result passes the check, and
                // Average on an empty sequence throws InvalidOperationException.
                return premia.OrderByDescending(p => p.StartDateTimeUTC).Average(p => p.Premium);
            }
            return null;
        }

        /// <summary>
        /// Returns the same premium series as GetAverageSpread, one entry per minute that has all
        /// three candles, in ascending start time. The window is exactly lookbackMinutes and there
        /// is no minimum row count. An empty list means no such minute fell in the window.
        /// </summary>
        public async Task<List<ZAPremium>> GetZASpread(int lookbackMinutes)
        {
            List<ZAPremium> premia = new List<ZAPremium>();

            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                string sql = @"SELECT
                                            a.StartDateTimeUTC,
	                                        b.CandleClose / (a.CandleClose * c.CandleClose) - 1 as 'Premium'
                                        FROM
	                                        marketdata.marketcandles a
		                                        LEFT JOIN 
			                                        marketdata.marketcandles b
                                                        on a.StartDateTimeUTC = b.StartDateTimeUTC
		                                        LEFT JOIN 
			                                        marketdata.marketcandles c
                                                        on a.StartDateTimeUTC = c.StartDateTimeUTC 
                                        WHERE
	                                        a.ExchangeName = '2'
                                            and a.Symbol = 'BTC-PERPETUAL'
                                            and a.SWInterval = 1
                                            and a.StartDateTimeUTC > @startDate 
                                            and b.ExchangeName = '5'
                                            and b.Symbol = 'BTCZAR'
                                            and b.SWInterval = 1
                                            and b.StartDateTimeUTC > @startDate 
                                            and c.ExchangeName = '14'
                                            and c.Symbol = 'USD/ZAR'
                                            and c.SWInterval = 1
                                            and c.StartDateTimeUTC > @startDate
                                        ORDER BY
	                                        a.StartDateTimeUTC;";

                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.CommandType = CommandType.Text;
                    // Unlike GetAverageSpread, the window is not widened by 1.2.
                    command.Parameters.AddWithValue("@startDate", SWDateTime.UTCNow.AddMinutes(-1*lookbackMinutes));

                    await connection.OpenAsync();

                    using (IDataReader dataReader = await command.ExecuteReaderAsync())
                    {
                        while (dataReader.Read())
                        {
                            var values = new object[2];
                            dataReader.GetValues(values);

                            ZAPremium zAPremium = new ZAPremium();
                            zAPremium.StartDateTimeUTC = ConversionHelper.ParseInto<DateTime>(values[0]);
                            zAPremium.Premium = ConversionHelper.ParseInto<decimal>(values[1]);

                            premia.Add(zAPremium);
                        }
                    }
                }
            }

            return premia;
        }
    }
}
