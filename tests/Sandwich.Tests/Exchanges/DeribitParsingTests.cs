using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Deribit;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class DeribitParsingTests
{
    [Fact]
    public void Book_change_and_user_changes_order_parse_from_the_documented_notifications()
    {
        var notification = SWSerializer.Deserialize<Deribit_Subscription_Results>(
            """{"channel":"book.BTC-PERPETUAL.100ms","data":{"type":"change","timestamp":1700000000123,"prev_change_id":41,"instrument_name":"BTC-PERPETUAL","change_id":42,"bids":[["new",50000.5,1200.0],["delete",49990.0,0.0]],"asks":[["change",50010.0,300.0]]}}""");
        var book = SWSerializer.Deserialize<Deribit_OrderBook_Snapshot_or_Delta>(notification.Data.ToString());
        Assert.Equal("change", book.Type);
        Assert.Equal("BTC-PERPETUAL", book.InstrumentName);
        Assert.Equal(1700000000123, book.Timestamp);
        Assert.Equal(["new", "50000.5", "1200.0"], book.Bids[0].Select(x => x.ToString()));
        Assert.Equal("delete", book.Bids[1][0].ToString());
        Assert.Equal("300.0", book.Asks[0][2].ToString());

        var changes = SWSerializer.Deserialize<Deribit_Subscription_User_Changes>(
            """{"trades":[],"positions":[],"orders":[{"order_id":"ETH-584827850","instrument_name":"BTC-PERPETUAL","label":"sw123","direction":"sell","order_state":"open","order_type":"limit","time_in_force":"good_til_cancelled","post_only":true,"reduce_only":false,"price":51000.0,"amount":100.0,"filled_amount":40.0,"average_price":51000.0,"creation_timestamp":1700000000000,"last_update_timestamp":1700000000500}]}""");
        var order = Assert.Single(changes.Orders);
        Assert.Equal("ETH-584827850", order.Order_Id);
        Assert.Equal("sell", order.Direction);
        Assert.Equal("open", order.Order_State);
        Assert.Equal("good_til_cancelled", order.Time_In_Force);
        Assert.True(order.Post_Only);
        Assert.Equal("51000.0", order.Price);
        Assert.Equal(100m, order.Amount);
        Assert.Equal(40m, order.Filled_Amount);
        Assert.Equal(1700000000500, order.Last_Update_Timestamp);
    }
}
