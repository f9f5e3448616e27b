namespace MITEVEX.WebService.Models;

public class LoginResponse
{
    public bool Success { get; set; }
    public string ResponseMessage { get; set; }
    public AuthenticationError Error { get; set; }
    public SandwichUser User { get; set; }
    public List<Computer> Computers { get; set; } = new();
    public List<HardwareProperty> HardwareProperties { get; set; } = new();
}
