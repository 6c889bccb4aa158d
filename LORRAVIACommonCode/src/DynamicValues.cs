/*
 * Observable value abstraction: DynamicValue<T> exposes a current Value and a ValueChanged event.
 * The static DynamicValue class offers extension factories that wrap another dynamic value, an
 * INotifyPropertyChanged source, messenger messages or a constant in private adapters. Most
 * adapters recompute Value from their source on each read and raise ValueChanged after moving
 * their hooks. DynamicValueTracker attaches one handler with an optional immediate first call, and
 * WriteableDynamicValue is a settable root.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using CSharpFunctionalExtensions;

namespace LORRAVIA.CommonCode;

/// <summary>
/// This represents a readonly view of a dynamic value.
/// </summary>
/// <typeparam name="T">The held value's type</typeparam>
public interface DynamicValue<T>
{
    T Value { get; }
    event Action<T>? ValueChanged;
}

/// <summary>
/// Hack to get around co/ invariance for DynamicValue's held type. Only DynamicValues that support being cast
/// Should implement this
/// </summary>
public interface CastableDynamicValue
{

}

public static class DynamicValue {

    /// <summary>
    /// Value is recomputed on every read. With a source of 3 and map x =&gt; x * 2, Value is 6;
    /// when the source changes to 4, handlers receive 8.
    /// </summary>
    private class MappedDynamicValue<T, K> : DynamicValue<K>
    {
        private readonly DynamicValue<T> source;
        private readonly Func<T, K> mapFunc;

        public MappedDynamicValue(DynamicValue<T> source, Func<T, K> mapFunc)
        {
            this.source = source;
            this.mapFunc = mapFunc;
            source.ValueChanged += Changed;
        }

        private void Changed(T val) {
            // The argument is ignored and the mapped value is read fresh from the source.
            ValueChanged?.Invoke(Value);
        }

        public K Value => mapFunc.Invoke(source.Value);
        public event Action<K>? ValueChanged;
    }
    
    /// <summary>
    /// Also listens to a change signal inside the source's current value, through caller-supplied
    /// subscribe and unsubscribe actions, so inner changes raise ValueChanged as well.
    /// </summary>
    private class MappedDynamicValueWithSubChange<T, K> : DynamicValue<K>
    {
        private readonly DynamicValue<T> source;
        private readonly Func<T, K> mapFunc;
        private readonly Action<T, Action> subscribe;
        private readonly Action<T, Action> unSubscribe;
        private T currentT;

        public MappedDynamicValueWithSubChange(DynamicValue<T> source, Action<T, Action> subscribe, Action<T, Action> unSubscribe, Func<T, K> mapFunc)
        {
            this.source = source;
            this.mapFunc = mapFunc;
            this.subscribe = subscribe;
            this.unSubscribe = unSubscribe;
            currentT = source.Value;
            // currentT already holds this value, so the first call unsubscribes from it before
            // subscribing.
            RegisterSubEvent(source.Value);
            source.ValueChanged += Changed;
        }

        private void Changed(T val) {
            // RegisterSubEvent unsubscribes from the old currentT, so currentT must be replaced
            // only after it.
            RegisterSubEvent(val);
            currentT = val;
            ValueChanged?.Invoke(Value);
        }

        /// <summary>
        /// Handler passed to subscribe for changes inside the current value.
        /// </summary>
        private void Changed()
        {
            ValueChanged?.Invoke(Value);
        }

        private void RegisterSubEvent(T val) {
            // Each call creates a new delegate for Changed; removal relies on delegates with the
            // same target and method comparing equal.
            if(currentT != null)
                unSubscribe.Invoke(currentT, Changed);
            subscribe.Invoke(val, Changed);
        }

        public K Value => mapFunc.Invoke(source.Value);
        public event Action<K>? ValueChanged;
    }

    /// <summary>
    /// Publicly constructible adapter for one named property of a fixed source. It forwards only
    /// events whose PropertyName equals name exactly, and it reads through getter each time.
    /// </summary>
    public class INotifyPropertyDynamicValue<T> : DynamicValue<T>
    {
        private readonly INotifyPropertyChanged source;
        private readonly string name;
        private readonly Func<T> getter;

        public INotifyPropertyDynamicValue(INotifyPropertyChanged source, string name, Func<T> getter)
        {
            this.source = source;
            this.name = name;
            this.getter = getter;
            source.PropertyChanged += PropertyChanged;
        }

        private void PropertyChanged(object? o, PropertyChangedEventArgs e) {
            if(e.PropertyName == name)
                ValueChanged?.Invoke(getter.Invoke());
        }

        public T Value => getter.Invoke();
        public event Action<T>? ValueChanged;
    }

    /// <summary>
    /// Follows a named property on whichever instance the source currently holds.
    /// </summary>
    private class DynamicINotifyPropertyDynamicValue<T, K> : DynamicValue<K> where T: INotifyPropertyChanged{
        private readonly DynamicValue<T> source; //We need this at the time of messaging, so be sure to keep it referenced
        private readonly string name;
        private readonly Func<T, K> getter;
        private T currentT; //We need this at the time of cleanup. T.Value will not provide the same instance.

        public DynamicINotifyPropertyDynamicValue(DynamicValue<T> source, string name, Func<T, K> getter)
        {
            this.source = source;
            this.name = name;
            this.getter = getter;
            currentT = source.Value;
            // The source's ValueChanged is subscribed, so the hook moves to each new instance
            // when the source changes.
            hookupNewT(source.Value);
            source.ValueChanged += hookupNewT;
        }

        private void hookupNewT(T newValue) {
            // On the first call currentT equals newValue, so the removal only prevents a duplicate
            // handler; a null value has nothing to hook.
            if(currentT != null)
                currentT.PropertyChanged -= PropertyChanged;
            currentT = newValue;
            if(currentT != null)
                currentT.PropertyChanged += PropertyChanged;
        }

        private void PropertyChanged(object? o, PropertyChangedEventArgs e) {
            if(e.PropertyName == name)
                ValueChanged?.Invoke(getter.Invoke(source.Value));
        }

        public K Value => getter.Invoke(source.Value);

        public event Action<K>? ValueChanged;
    }

    /// <summary>
    /// Like the previous adapter, but the source may hold no instance. The map receives the whole
    /// Maybe and decides the result for the empty case.
    /// </summary>
    private class DynamicMaybeINotifyPropertyDynamic<T, K>: DynamicValue<K> where T: INotifyPropertyChanged {
        private readonly DynamicValue<Maybe<T>> source;
        private readonly Func<Maybe<T>, K> map;
        private readonly string propName;
        private Maybe<T> oldITP;

        public DynamicMaybeINotifyPropertyDynamic(DynamicValue<Maybe<T>> source, string propName, Func<Maybe<T>, K> map)
        {
            this.map = map;
            this.propName = propName;
            this.source = source;
            // The first value is stored and hooked, so its property changes are reported
            // before the source changes.
            oldITP = source.Value;
            if(oldITP.HasValue)
                oldITP.Value.PropertyChanged += PropertyChanged;
            source.ValueChanged += SourceChanged;
        }

        /// <summary>
        /// Going from None to Some(x) hooks x and raises with map(Some(x)); going back unhooks x
        /// and raises with map(None).
        /// </summary>
        private void SourceChanged(Maybe<T> newVal) {
            if(oldITP.HasValue)
                oldITP.Value.PropertyChanged -= PropertyChanged;
            oldITP = newVal;
            if(oldITP.HasValue)
                oldITP.Value.PropertyChanged += PropertyChanged;
            ValueChanged?.Invoke(Value);
        }

        private void PropertyChanged(object? o, PropertyChangedEventArgs e) {
            if(e.PropertyName == propName)
                ValueChanged?.Invoke(Value);
        }

        public K Value => map.Invoke(source.Value);
        public event Action<K>? ValueChanged;
    }

    /// <summary>
    /// Holds the latest payload of messages of type K. originalVal is used only until the first
    /// such message arrives.
    /// </summary>
    private class ValueChangedMessageDynamicValue<T, K> : DynamicValue<T> where K: ValueChangedMessage<T> {

        public ValueChangedMessageDynamicValue(IMessenger messenger, T originalVal) {
            Value = originalVal;
            // Registers this adapter as the recipient, so the handler's first argument is the
            // adapter itself, not a sender.
            messenger.Register<K>(this, handle);
        }

        private void handle(object o, K message) {
            Value = message.Value;
            ValueChanged?.Invoke(Value);
        }

        public T Value { get; private set; }
        public event Action<T>? ValueChanged;
    }

    /// <summary>
    /// The last received message object itself is the value.
    /// </summary>
    private class MessageRaisedDynamicValue<TMessage>: DynamicValue<TMessage> where TMessage: class{

        public MessageRaisedDynamicValue(IMessenger messenger, TMessage originalVal) {
            Value = originalVal;
            messenger.Register<TMessage>(this, handle);
        }

        private void handle(object o, TMessage message) {
            Value = message;
            ValueChanged?.Invoke(Value);
        }

        public TMessage Value { get; private set; }
        public event Action<TMessage>? ValueChanged;

    }

    /// <summary>
    /// ValueChanged is never raised; handlers may subscribe but nothing fires.
    /// </summary>
    private class ConstDynamicValue<T> : DynamicValue<T> {
        public ConstDynamicValue(T originalVal) {
            Value = originalVal;
        }

        public T Value { get; private set; }
        public event Action<T>? ValueChanged;
    }

    public static DynamicValue<K> Map<T,K>(this DynamicValue<T> toTrack, Func<T,K> mapFunc) {
        return new MappedDynamicValue<T,K>(toTrack, mapFunc);
    }

    public static DynamicValue<K> MapWithSubChange<T, K>(this DynamicValue<T> toTrack, Action<T, Action> subscribe, Action<T, Action> unSubscribe, Func<T, K> mapFunc) {
        return new MappedDynamicValueWithSubChange<T,K>(toTrack, subscribe, unSubscribe, mapFunc);
    }

    public static DynamicValue<T> DynamicValueFromINotifyProperty<T>(this INotifyPropertyChanged source, string name, Func<T> getter) {
        return new INotifyPropertyDynamicValue<T>(source, name, getter);
    }

    public static DynamicValue<K> DynamicValueFromDynamicINotifyProperty<T, K>(this DynamicValue<T> source, string name, Func<T, K> getter) where T: INotifyPropertyChanged {
        return new DynamicINotifyPropertyDynamicValue<T, K>(source, name, getter);
    }

    public static DynamicValue<K> DynamicValueFromDynamicMaybeINotify<T, K>(this DynamicValue<Maybe<T>> source, string propName, Func<Maybe<T>, K> map) where T: INotifyPropertyChanged {
        return new DynamicMaybeINotifyPropertyDynamic<T, K>(source, propName, map);
    }

    /// <summary>
    /// K cannot be inferred from the arguments and must be named; originalVal is needed because the
    /// messenger holds no current value.
    /// </summary>
    public static DynamicValue<T> DynamicValueFromValueChangedMessage<T, K>(this IMessenger messenger, T originalVal) where K: ValueChangedMessage<T> {
        return new ValueChangedMessageDynamicValue<T,K>(messenger, originalVal);
    }

    public static DynamicValue<TMessage> DynamicValueFromMessage<TMessage>(this IMessenger messenger, TMessage originalVal) where TMessage: class {
        return new MessageRaisedDynamicValue<TMessage>(messenger, originalVal);
    }

    public static DynamicValue<T> DynamicValueFromConstant<T>(T originalVal) {
        return new ConstDynamicValue<T>(originalVal);
    }
}

/// <summary>
/// Allows you to subscribe to a DynamicValue. Keeps relevant subscription and deletion code in one place.
/// Also allows you to make sure the value is tracked without worrying about constructor ordering.
/// </summary>
/// <typeparam name="T">Held value's type</typeparam>
public readonly struct DynamicValueTracker<T> {
    private readonly Action<T>? newValueHandler;
    private readonly DynamicValue<T> toTrack;

    /// <summary>
    /// Unless delayFirstCall is set, the handler runs once with the current value before it is
    /// subscribed. With a delay, the owner calls FinalizeInitialization once it is ready. A null
    /// handler leaves both steps without effect.
    /// </summary>
    public DynamicValueTracker(DynamicValue<T> toTrack, Action<T>? newValueHandler, bool delayFirstCall = false) {
        this.toTrack = toTrack;
        this.newValueHandler = newValueHandler;
        if(!delayFirstCall && newValueHandler != null)
            newValueHandler.Invoke(toTrack.Value);
        toTrack.ValueChanged += newValueHandler;
    }

    public void FinalizeInitialization() {
        newValueHandler?.Invoke(toTrack.Value);
    }

    public void Detach() {
        // toTrack is null only in a default instance, where the handler is also null.
        if(toTrack != null)
            toTrack.ValueChanged -= newValueHandler;
    }

    public T ValueToTrack => toTrack.Value;
}

/// <summary>
/// Settable root value: every assignment raises ValueChanged, including one that repeats the
/// current value.
/// </summary>
public class WriteableDynamicValue<T>: DynamicValue<T> {
    private T value;

    public WriteableDynamicValue(T initialVal) {
        value = initialVal;
    }
    
    public T Value {
        get => value;
        set {
            this.value = value;
            ValueChanged?.Invoke(Value);
        }
    }
    public event Action<T>? ValueChanged;
}
