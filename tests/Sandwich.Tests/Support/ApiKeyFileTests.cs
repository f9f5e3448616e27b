using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using MITEVEX.Utilities.Buffers;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Support;

public class ApiKeyFileTests
{
    [Fact]
    public async Task A_key_saved_in_a_password_file_reads_back_only_with_that_password()
    {
        // The key manager screen works on the one KeyFileManager of the program, so the whole
        // round trip runs on one instance.
        var logger = new TestLogger();
        var manager = global::Sandwich.Tests.Automations.TestEngine.Services.GetRequiredService<KeyFileManager>();
        string path = Path.Combine(Path.GetTempPath(), $"keys_{Guid.NewGuid():N}.swk");
        try
        {
            await manager.New(path);
            await manager.AddKey(new ApiKeyFullDTO { ExchangeName = ExchangeName.Binance, Site = ExchangeSite.Live, AccountName = "Main", Id = "public-id-123", Secret = "secret-value-456" });
            await manager.SetPassword("file-password");
            manager.CloseFile();

            Assert.DoesNotContain("secret-value-456", File.ReadAllText(path));
            Assert.True(manager.DoesFileHavePassword(path));

            Assert.False(await manager.TryOpenKeyFile(path, "wrong-password"));
            Assert.Null(manager.GetKeys()?.FirstOrDefault());

            Assert.True(await manager.TryOpenKeyFile(path, "file-password"));
            var key = Assert.Single(manager.GetKeys());
            Assert.Equal("public-id-123", key.Id);
            Assert.Equal("secret-value-456", key.Secret);
            Assert.Equal("Main", key.AccountName);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void A_key_row_without_groups_shows_an_empty_tags_cell()
    {
        Assert.Equal("", new global::Sandwich.SupportTools.ApiKeys.Controls.DisplayApiKey().GroupString);
    }

    [Fact]
    public async Task Opening_a_missing_key_file_tells_the_caller()
    {
        var manager = global::Sandwich.Tests.Automations.TestEngine.Services.GetRequiredService<KeyFileManager>();
        string path = Path.Combine(Path.GetTempPath(), $"missing_{Guid.NewGuid():N}.keys");

        var error = await Assert.ThrowsAnyAsync<Exception>(() => manager.OpenKeyFile(path));
        Assert.Equal("Specified file does not exist", error.Message);
        Assert.False(await manager.TryOpenKeyFile(path, ""));
    }
}
