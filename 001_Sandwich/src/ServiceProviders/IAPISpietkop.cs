namespace Sandwich.ServiceProviders
{
    /// <summary>
    /// The API host that WinFormsServiceProvider resolves when the engine may host the API
    /// (EngineStatics.CanHostAPI, not client side); the debug menu opens its Swagger page.
    /// </summary>
    public interface IAPISpietkop
    {
        void ViewSwagger();

        Task StartAPI();

        void StopAPIIfItIsSet();
    }
}
