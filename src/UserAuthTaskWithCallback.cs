using MelriLor.Core;
using MelriLor.PCubed.Tasks;

public class UserAuthTaskWithCallback : UserAuthTask
{
    /// <summary>
    /// The function to execute on task finish.
    /// </summary>
    System.Action<bool> OnFinishCallback { get; set; }

    /// <summary>
    /// The strict constructor.
    /// </summary>
    public UserAuthTaskWithCallback(System.Action<bool> onFinishCallback)
    {
        OnFinishCallback = onFinishCallback;
    }

    /// <summary>
    /// Finish this task.
    /// </summary>
    public override void Finish(ServerTaskMachine runner)
    {
        // Read before base.Finish, since the base may change the state.
        bool success = (CurrentState == ServerTask.State.Success);

        base.Finish(runner);

        if (OnFinishCallback != null)
        {
            // The callback runs after the base finish, with the result captured before it; no
            // callback means the result is just dropped.
            OnFinishCallback(success);
        }
    }
}
