namespace Braletor.Galrovio.UI.Interfaces
{
    //
    // 摘要:
    //     Represents the contract which resolves the view model
    //     from the view.
    public interface IViewModelResolver
    {
        //
        // 摘要:
        //     Resolve a view model from a view instance.
        //
        // 参数:
        //   view:
        //     The view instance.
        //
        // 返回结果:
        //     The view model instance.
        IViewModel Resolve(IView view);
    }
}
