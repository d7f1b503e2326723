/// <summary>
/// A component whose start-up can be run by a manager, in Priority order, instead of by Start.
/// </summary>
public interface IManageStart
{
    int Priority();
    void ManageStart();
}
