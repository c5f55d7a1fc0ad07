namespace ApplicationUpdater.ViewModels
{
    /// <summary>
    /// A page the shell shows (its view is found by name).
    /// </summary>
    internal interface IBaseViewModel
    {
    }
}
