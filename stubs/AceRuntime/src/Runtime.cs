// Stand-in for the ACE runtime server: the component, the graphics caste and the adapters of one
// machine. Snapshots handed out are copies; Put stores targets; Apply commits them, derives what
// depends on them, moves the change counter and notifies (outside the lock, only on a change).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace AceRuntime
{
    /// <summary>
    /// The subscribers of one event; a subscriber whose callback throws is dropped.
    /// </summary>
    public class Subscribers<D> where D : class
    {
        private List<D> m_List = new List<D>();

        public void Add(D d) { lock (m_List) m_List.Add(d); }
        public void Remove(D d) { lock (m_List) m_List.Remove(d); }

        public void Fire(Action<D> call)
        {
            D[] all;
            lock (m_List) all = m_List.ToArray();
            foreach (D d in all)
            {
                try { call(d); }
                catch (Exception) { Remove(d); }
            }
        }
    }

    /// <summary>
    /// Deep copies and byte images of snapshots (which hold no live objects on the server side).
    /// </summary>
    public static class Copy
    {
        public static byte[] Bytes(object o)
        {
            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, o);
            return ms.ToArray();
        }

        public static T Of<T>(T o)
        {
            return (T)new BinaryFormatter().Deserialize(new MemoryStream(Bytes(o)));
        }
    }

    public partial class Runtime : MarshalByRefObject, IComponent, IGraphicsCaste
    {
        internal readonly object m_Lock = new object();
        internal int m_Counter = 1;
        internal int m_Primary;
        internal List<Adapter> m_Adapters = new List<Adapter>();
        private Subscribers<NotifyCaste> m_Updated = new Subscribers<NotifyCaste>();
        private Subscribers<NotifyCaste> m_Changes = new Subscribers<NotifyCaste>();

        public override object InitializeLifetimeService() { return null; }

        public event NotifyCaste CasteValueUpdated { add { m_Updated.Add(value); } remove { m_Updated.Remove(value); } }
        public event NotifyCaste CasteValueChanges { add { m_Changes.Add(value); } remove { m_Changes.Remove(value); } }

        public SCaste GetSCaste(string name)
        {
            if (name != SGraphicsCaste.CasteName)
                return null;
            SGraphicsCaste caste = new SGraphicsCaste();
            caste.iCaste = this;
            caste.iComponent = this;
            caste.version = m_Counter;
            return caste;
        }

        public int GetPrimary() { return m_Primary; }

        public SAdapter GetSAdapter(int adapterIndex)
        {
            lock (m_Lock) return Find(adapterIndex).Snapshot();
        }

        public SAspect GetSAspect(int adapterIndex, string aspectName)
        {
            lock (m_Lock)
            {
                Aspect aspect = Find(adapterIndex).m_Aspects.FirstOrDefault(a => a.Name == aspectName);
                return aspect == null ? null : aspect.Snapshot();
            }
        }

        /// <summary>
        /// Keeps the target mode if the mode list as it will be after Apply holds it, else puts
        /// the current mode back as the target.
        /// </summary>
        public bool RequestValidateTModeInList(int adapterIndex, bool bNearest, bool bKeepCurrent)
        {
            lock (m_Lock) return Find(adapterIndex).ValidateTarget();
        }

        public void Apply(bool bCommit, bool bNotify)
        {
            List<Aspect> changed = new List<Aspect>();
            bool bChanged = false;
            lock (m_Lock)
            {
                foreach (Adapter adapter in m_Adapters)
                    bChanged |= adapter.Commit(changed);
                if (!bChanged)
                    return;
                m_Counter++;
            }

            // Fired outside the lock: a subscriber may call back in (even Apply again)
            foreach (Aspect aspect in changed)
            {
                SAspect snapshot;
                lock (m_Lock) snapshot = aspect.Snapshot();
                aspect.m_Changes.Fire(d => d(snapshot));
            }
            SCaste caste = GetSCaste(SGraphicsCaste.CasteName);
            m_Changes.Fire(d => d(caste));
            m_Updated.Fire(d => d(caste));
        }

        private Adapter Find(int adapterIndex)
        {
            return m_Adapters.First(a => a.m_State.index == adapterIndex);
        }
    }

    /// <summary>
    /// One display of an adapter as the machine file describes it.
    /// </summary>
    public class Display
    {
        public int Index, Type;
        public bool Connected;
        public List<int> Controllers = new List<int>();
        public List<ModeInfo> Modes = new List<ModeInfo>();
    }

    public class Adapter : MarshalByRefObject, IAdapter
    {
        internal Runtime m_Runtime;
        internal SGraphicsAdapter m_State = new SGraphicsAdapter();
        internal List<Display> m_Displays = new List<Display>();
        internal List<Aspect> m_Aspects = new List<Aspect>();

        public override object InitializeLifetimeService() { return null; }

        internal DisplaysManagerInfo Info { get { return m_State.displaysManagerInfo; } }

        /// <summary>
        /// Stores the mapping and the mode targets.
        /// </summary>
        public void Put(SAdapter sAdapter)
        {
            DisplaysManagerInfo info = ((SGraphicsAdapter)sAdapter).displaysManagerInfo;
            lock (m_Runtime.m_Lock)
            {
                Info.mapping.Control.T = new MappingInfo(info.mapping.Control.T);
                Info.mode.Control.T = info.mode.Control.T;
            }
        }

        public SAspect[] FindSAspects(string prefix)
        {
            lock (m_Runtime.m_Lock)
                return m_Aspects.Where(a => a.Name.StartsWith(prefix)).Select(a => a.Snapshot()).ToArray();
        }

        internal SGraphicsAdapter Snapshot()
        {
            SGraphicsAdapter s = Copy.Of(m_State);
            s.iAdapter = this;
            s.version = m_Runtime.m_Counter;
            return s;
        }

        /// <summary>
        /// The controller (0 or 1) the mapping drives the display with, or -1.
        /// </summary>
        internal int Controller(MappingInfo mapping, Display display)
        {
            if (mapping.FirstController.Contains(display.Index))
                return 0;
            return mapping.SecondController.Contains(display.Index) ? 1 : -1;
        }

        /// <summary>
        /// The modes the adapter lists with the target or the current settings: the modes of the
        /// mapped connected displays, then what their devices add.
        /// </summary>
        internal List<ModeInfo> Modes(bool bTarget)
        {
            MappingInfo mapping = bTarget ? Info.mapping.Control.T : Info.mapping.Control.C;
            List<ModeInfo> modes = new List<ModeInfo>();
            foreach (Display display in m_Displays.Where(d => d.Connected && Controller(mapping, d) >= 0))
            {
                modes.AddRange(display.Modes);
                foreach (Aspect aspect in m_Aspects.Where(a => a.m_Display == display.Index))
                    modes.AddRange(aspect.Modes(bTarget));
            }
            List<ModeInfo> list = new List<ModeInfo>();
            foreach (ModeInfo mode in modes)
                if (!list.Any(m => Same(m, mode)))
                    list.Add(mode);
            return list;
        }

        internal static bool Same(ModeInfo a, ModeInfo b)
        {
            return a.XRes == b.XRes && a.YRes == b.YRes && a.RefreshRate == b.RefreshRate;
        }

        internal bool ValidateTarget()
        {
            if (Modes(true).Any(m => Same(m, Info.mode.Control.T)))
                return true;
            Info.mode.Control.T = Info.mode.Control.C;
            return false;
        }

        /// <summary>
        /// Commits the targets of the adapter and its aspects, then derives the rest; adds the
        /// aspects that changed to the list and tells whether anything changed.
        /// </summary>
        internal bool Commit(List<Aspect> changed)
        {
            byte[] before = Copy.Bytes(m_State);
            List<byte[]> aspectsBefore = m_Aspects.Select(a => Copy.Bytes(a.m_State)).ToList();

            foreach (Aspect aspect in m_Aspects)
                aspect.Commit();
            if (!Info.mapping.Control.C.Equals(Info.mapping.Control.T))
                Info.mapping.Control.C = new MappingInfo(Info.mapping.Control.T);
            Info.mode.Control.C = Info.mode.Control.T;
            Derive();

            for (int i = 0; i < m_Aspects.Count; i++)
                if (!aspectsBefore[i].SequenceEqual(Copy.Bytes(m_Aspects[i].m_State)))
                    changed.Add(m_Aspects[i]);
            return changed.Count > 0 || !before.SequenceEqual(Copy.Bytes(m_State));
        }

        /// <summary>
        /// The displays' mapping state, the devices' state, the mode list, and a current mode
        /// that the list holds.
        /// </summary>
        internal void Derive()
        {
            MappingInfo mapping = Info.mapping.Control.C;
            List<DISPLAYINFO> displays = new List<DISPLAYINFO>();
            foreach (Display display in m_Displays)
            {
                DISPLAYINFO info = new DISPLAYINFO();
                info.displayIndex = display.Index;
                info.displayShowType = display.Type;
                info.displayStatus = display.Connected;
                info.controllerIndex = Controller(mapping, display);
                info.adapterIndex = info.controllerIndex >= 0 ? m_State.index : -1;
                displays.Add(info);
                foreach (Aspect aspect in m_Aspects.Where(a => a.m_Display == display.Index))
                    aspect.SetDevice(display.Connected && info.controllerIndex >= 0, info.adapterIndex, info.controllerIndex);
            }
            Info.availableDisplays = displays.ToArray();

            List<ModeInfo> modes = Modes(false);
            Info.modeList = modes.ToArray();
            if (modes.Count > 0 && !modes.Any(m => Same(m, Info.mode.Control.C)))
                Info.mode.Control.C = modes[0];
            Info.mode.Control.T = Info.mode.Control.C;
        }
    }
}
