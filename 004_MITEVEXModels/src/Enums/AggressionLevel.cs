/*
 * Aggression levels from passive through aggressive, plus custom and override settings.
 */
namespace MITEVEX.Models.Enums;

public enum AggressionLevel
{
    Passive,
    Neutral,
    Aggressive,
    Custom,
    Override
}
