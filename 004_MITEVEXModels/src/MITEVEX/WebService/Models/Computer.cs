namespace MITEVEX.WebService.Models;

public class Computer
{
    public int ComputerId { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public bool IsAuthorized { get; set; }
    public bool IsBlocked { get; set; }
    public List<HardwarePropertyValue> HardwareProperties { get; set; } = new();

    public void Authorize()
    {
        IsAuthorized = true;
    }
}
