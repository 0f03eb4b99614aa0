/// <summary>
/// The health and alert state that the behaviour tree tasks read and write.
/// </summary>
public interface IActor
{
    float Health { get; set; }
    float MaxHealth { get; set; }
    float HealthRegen { get; set; }
    bool IsAlerted { get; set; }
}
