-- The market-data schema that DAL_MarketData's candle calls use: the one-minute candle logger writes
-- through spUpsertCandle (UpsertCandle); GetMarketCandles and GetLastCandle read marketcandles back.
-- The DAL names the table both marketcandles and MarketCandles, so the server runs with
-- lower_case_table_names = 1. Load it into the database of the MarketDataDatabase setting (marketdata).

CREATE TABLE IF NOT EXISTS marketcandles (
    ExchangeName INT NOT NULL,
    Symbol VARCHAR(50) NOT NULL,
    SWInterval INT NOT NULL,
    StartDateTimeUTC DATETIME NOT NULL,
    CandleOpen DECIMAL(28,12) NOT NULL,
    High DECIMAL(28,12) NOT NULL,
    Low DECIMAL(28,12) NOT NULL,
    CandleClose DECIMAL(28,12) NOT NULL,
    Volume DECIMAL(28,12) NOT NULL,
    PRIMARY KEY (ExchangeName, Symbol, SWInterval, StartDateTimeUTC)
);

CREATE OR REPLACE PROCEDURE spUpsertCandle(
    exchangeName INT, symbol VARCHAR(50), swInterval INT, startDateTimeUTC DATETIME,
    candleOpen DECIMAL(28,12), high DECIMAL(28,12), low DECIMAL(28,12), candleClose DECIMAL(28,12), volume DECIMAL(28,12))
    INSERT INTO marketcandles (ExchangeName, Symbol, SWInterval, StartDateTimeUTC, CandleOpen, High, Low, CandleClose, Volume)
    VALUES (exchangeName, symbol, swInterval, startDateTimeUTC, candleOpen, high, low, candleClose, volume)
    ON DUPLICATE KEY UPDATE CandleOpen = VALUES(CandleOpen), High = VALUES(High), Low = VALUES(Low),
        CandleClose = VALUES(CandleClose), Volume = VALUES(Volume);
