/// <summary>
/// One incident in one room of one environment: it loses a point of health per tap and ends at zero.
/// </summary>
public class Incident
{
    public enum State
    {
        Waiting,
        Started,
        Ended
    }

    public Incident(IncidentResource resource, int environment, int room)
    {
        Resource = resource;
        Environment = environment;
        Room = room;
        MaxHealth = resource.MaxHealth;
        Health = MaxHealth;
    }

    public State CurrentState { get; private set; }
    public IncidentResource Resource { get; private set; }
    public int Environment { get; private set; }
    public int Room { get; private set; }
    public int Health { get; private set; }
    public int MaxHealth { get; private set; }

    /// <summary>
    /// Also called when a stored incident is shown again, which keeps its state and health.
    /// </summary>
    public void StartIncident()
    {
        if (CurrentState == State.Waiting)
        {
            CurrentState = State.Started;
        }
    }

    public void OnIncidentTapped()
    {
        if (CurrentState == State.Ended)
        {
            return;
        }

        Health--;
        if (Health <= 0)
        {
            Health = 0;
            CurrentState = State.Ended;
            IncidentsManager.Instance.EndIncident(this);
        }
    }
}
