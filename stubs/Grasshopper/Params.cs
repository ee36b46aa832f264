// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_ParamKind { floating, input, output }

    public enum GH_ParamAccess { item, list, tree }

    public interface IGH_Param : IGH_DocumentObject
    {
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        int SourceCount { get; }
        GH_ParamKind Kind { get; }
        string TypeName { get; }
        bool Optional { get; set; }
        List<object> Data { get; }
        void AddSource(IGH_Param source);
        void AddSource(IGH_Param source, int index);
        void RemoveSource(IGH_Param source);
    }

    /// <summary>
    /// Wires kept on both ends, the kind from the owning component, and the parameter's own data.
    /// </summary>
    public abstract class GH_Param<T> : GH_DocumentObject, IGH_Param where T : class, IGH_Goo
    {
        private readonly List<IGH_Param> sources = new List<IGH_Param>();
        private readonly List<IGH_Param> recipients = new List<IGH_Param>();

        protected GH_Param()
        {
        }

        public IList<IGH_Param> Sources => sources.AsReadOnly();
        public IList<IGH_Param> Recipients => recipients.AsReadOnly();
        public int SourceCount => sources.Count;
        public bool Optional { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// One flat list holds both the defaults set on inputs and what outputs are given; the real
        /// SDK keeps persistent and volatile data apart, as data trees.
        /// </summary>
        public List<object> Data { get; } = new List<object>();
        public abstract string TypeName { get; }

        internal IGH_Component Owner { get; set; }

        public GH_ParamKind Kind =>
            Owner == null ? GH_ParamKind.floating : Owner.Params.Input.Contains(this) ? GH_ParamKind.input : GH_ParamKind.output;

        public void AddSource(IGH_Param source)
        {
            AddSource(source, sources.Count);
        }

        /// <summary>Inserts the wire at index, clamped to the list.</summary>
        public void AddSource(IGH_Param source, int index)
        {
            if (source == null || sources.Contains(source)) return;
            sources.Insert(System.Math.Max(0, System.Math.Min(index, sources.Count)), source);
            ((GH_Param<T>)source).recipients.Add(this);
            RaiseObjectChanged(GH_ObjectEventType.Sources);
        }

        public void RemoveSource(IGH_Param source)
        {
            if (!sources.Remove(source)) return;
            ((GH_Param<T>)source).recipients.Remove(this);
            RaiseObjectChanged(GH_ObjectEventType.Sources);
        }

        public override GH_Document OnPingDocument() => Owner != null ? Owner.OnPingDocument() : base.OnPingDocument();

        public override void CreateAttributes()
        {
            m_attributes = Owner == null ? new GH_FloatingParamAttributes(this) : (IGH_Attributes)new GH_LinkedParamAttributes(this, Owner.Attributes);
        }

        /// <summary>What the parameter hands on: its sources' data when wired, else its own.</summary>
        internal IEnumerable<object> CollectData()
        {
            // Wired sources' items are chained as stored objects, with no cast to T and no tree
            // paths, unlike the real collection step.
            return sources.Count == 0 ? Data : sources.SelectMany(s => ((GH_Param<T>)s).CollectData());
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_GenericObject : GH_Param<Types.IGH_Goo>
    {
        public Param_GenericObject()
        {
            Name = "Data";
            NickName = "Data";
        }

        public override string TypeName => "Generic Data";

        public override System.Guid ComponentGuid => new System.Guid("8ec86459-bf01-4409-baee-174d0d2b13d0");
    }

    /// <summary>Stands for a parameter whose type is not loaded.</summary>
    public class GH_ProxyParameter : Param_GenericObject
    {
        public override string TypeName => "Proxy";
    }
}
