/// <summary>
/// Names two particle movement patterns, LeftUp and Circle.
/// </summary>
public enum ParticleMoveType
{
    LeftUp,
    Circle
}
