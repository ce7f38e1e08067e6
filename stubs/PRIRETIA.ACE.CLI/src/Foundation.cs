// Stand-in for the ACE runtime's client contract (PRIRETIA.ACE.CLI.Foundation): the runtime's
// live objects (component, caste, adapter, aspect), the snapshots they hand out, and the
// callback wrappers a client subscribes with. Only the members MACE calls.
using System;
using System.Runtime.Serialization;

namespace PRIRETIA.ACE.CLI.Foundation
{
    public delegate void NotifyCaste(SCaste sCaste);
    public delegate void NotifyAspect(SAspect sAspect);

    public interface IObserveCasteValueUpdated { void NotifyeeCasteValueUpdated(SCaste newSCaste); }
    public interface IObserveCasteValueChanges { void NotifyeeCasteValueChanges(SCaste newSCaste); }
    public interface IObserveAspectValueChanges { void NotifyeeAspectValueChanges(SAspect newSAspect); }

    /// <summary>
    /// Callback wrappers: the runtime calls them back across the process boundary, so they are
    /// remote objects that live as long as the client holds them.
    /// </summary>
    public class CasteValueUpdated : MarshalByRefObject
    {
        private IObserveCasteValueUpdated m_Observer;
        public CasteValueUpdated(IObserveCasteValueUpdated observer) { m_Observer = observer; }
        public void NotifyCasteValueUpdated(SCaste sCaste) { m_Observer.NotifyeeCasteValueUpdated(sCaste); }
        public override object InitializeLifetimeService() { return null; }
    }

    public class CasteValueChanges : MarshalByRefObject
    {
        private IObserveCasteValueChanges m_Observer;
        public CasteValueChanges(IObserveCasteValueChanges observer) { m_Observer = observer; }
        public void NotifyCasteValueChanges(SCaste sCaste) { m_Observer.NotifyeeCasteValueChanges(sCaste); }
        public override object InitializeLifetimeService() { return null; }
    }

    /// <summary>
    /// Holds its observer weakly: a device wrapper that nobody else holds is collected, and its
    /// finalizer unsubscribes; until then a notice reaches it only while it lives.
    /// </summary>
    public class AspectValueChanges : MarshalByRefObject
    {
        private WeakReference m_Observer;
        public AspectValueChanges(IObserveAspectValueChanges observer) { m_Observer = new WeakReference(observer); }
        public void NotifyAspectValueChanges(SAspect sAspect)
        {
            IObserveAspectValueChanges observer = m_Observer.Target as IObserveAspectValueChanges;
            if (observer != null)
                observer.NotifyeeAspectValueChanges(sAspect);
        }
        public override object InitializeLifetimeService() { return null; }
    }

    /// <summary>
    /// The runtime: hands out castes and commits every pending target.
    /// </summary>
    public interface IComponent
    {
        SCaste GetSCaste(string name);
        void Apply(bool bCommit, bool bNotify);
    }

    public interface ICaste
    {
        event NotifyCaste CasteValueUpdated;
        event NotifyCaste CasteValueChanges;
    }

    public interface IAdapter
    {
        void Put(SAdapter sAdapter);
        SAspect[] FindSAspects(string prefix);
    }

    public interface IAspect
    {
        event NotifyAspect AspectValueChanges;
        void Put(SAspect sAspect);
        bool Preview { set; }
    }

    /// <summary>
    /// Base of every snapshot: version is the runtime's change counter when it was handed out.
    /// </summary>
    [Serializable]
    public class SCCAAFP
    {
        public int version;

        public bool isNewerThan(SCCAAFP other)
        {
            return other == null || version > other.version;
        }
    }

    // A live object arrives in a snapshot as a proxy that Mono lets take interface calls only
    // once it has been cast to that interface, so each snapshot casts its live objects on arrival.

    [Serializable]
    public class SCaste : SCCAAFP
    {
        public ICaste iCaste;
        public IComponent iComponent;

        [OnDeserialized]
        private void Arrived(StreamingContext context)
        {
            iCaste = (object)iCaste as ICaste;
            iComponent = (object)iComponent as IComponent;
        }
    }

    [Serializable]
    public class SAdapter : SCCAAFP
    {
        public IAdapter iAdapter;
        public int index;

        [OnDeserialized]
        private void Arrived(StreamingContext context)
        {
            iAdapter = (object)iAdapter as IAdapter;
        }
    }

    [Serializable]
    public class SAspect : SCCAAFP
    {
        public IAspect iAspect;

        [OnDeserialized]
        private void Arrived(StreamingContext context)
        {
            iAspect = (object)iAspect as IAspect;
        }
    }

    /// <summary>
    /// A setting as T (target, what Put sends), C (current, committed by Apply), L (the client's
    /// scratch copy) and D (default).
    /// </summary>
    [Serializable]
    public class SPropertySetting<V>
    {
        public V T, C, L, D;
    }

    [Serializable]
    public class SProperty<V>
    {
        public SPropertySetting<V> Control = new SPropertySetting<V>();
    }

    [Serializable]
    public class SPropertySetting_bool : SPropertySetting<bool> { }

    [Serializable]
    public class SProperty_bool
    {
        public SPropertySetting_bool Control = new SPropertySetting_bool();
    }

    /// <summary>
    /// Which adapter and controller drive a device, and its state.
    /// </summary>
    [Serializable]
    public class SDeviceInfo<S>
    {
        public S DisplayState;
        public int ActualAdapterIndex = -1;
        public int ControllerIndex = -1;
    }
}
