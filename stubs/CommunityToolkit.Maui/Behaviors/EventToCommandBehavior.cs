// Stand-in for CommunityToolkit.Maui's EventToCommandBehavior: runs Command when the named event of the element fires.
using System.Reflection;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    static readonly MethodInfo onEvent = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

    EventInfo eventInfo;
    Delegate handler;

    public string EventName { get; set; }

    public ICommand Command { get; set; }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.", nameof(EventName));
        handler = onEvent.CreateDelegate(eventInfo.EventHandlerType, this);
        eventInfo.AddEventHandler(bindable, handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        eventInfo?.RemoveEventHandler(bindable, handler);
        eventInfo = null;
        base.OnDetachingFrom(bindable);
    }

    void OnEvent(object sender, object eventArgs)
    {
        // This stub always passes null to CanExecute and Execute, while the toolkit's behavior can
        // pass CommandParameter or the converted event arguments.
        if (Command?.CanExecute(null) == true)
            Command.Execute(null);
    }
}
