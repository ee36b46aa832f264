// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public interface IGH_Component : IGH_DocumentObject
    {
        GH_ComponentParamServer Params { get; }
        bool Locked { get; set; }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataList(string name, IEnumerable data);
    }

    /// <summary>A component whose managers make its parameters and whose solution fills its outputs.</summary>
    public abstract class GH_Component : GH_DocumentObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

        public bool Locked { get; set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        public override void CreateAttributes()
        {
            m_attributes = new GH_ComponentAttributes(this);
        }

        /// <summary>The message of what the last solve threw, or null when it ran through.</summary>
        public string RuntimeError { get; private set; }

        /// <summary>Clears the outputs and runs SolveInstance once on the current inputs, keeping what it throws as the error.</summary>
        internal void Solve()
        {
            if (Locked) return;
            foreach (var output in Params.Output) output.Data.Clear();
            try
            {
                SolveInstance(new DataAccess(this));
                RuntimeError = null;
            }
            catch (Exception exception)
            {
                RuntimeError = exception.Message;
            }
        }

        public abstract class GH_ParamManager
        {
            protected GH_ParamManager(GH_Component owner, List<IGH_Param> list)
            {
                Owner = owner;
                List = list;
            }

            protected GH_Component Owner { get; }
            protected List<IGH_Param> List { get; }

            public IGH_Param this[int index] => List[index];

            /// <summary>
            /// Access is ignored, and every parameter is a Param_GenericObject with any default put
            /// into its Data; the real managers make typed parameters, such as boolean, integer or
            /// text ones, with the asked access.
            /// </summary>
            protected int Add(string name, string nickname, string description, GH_ParamAccess access, params object[] defaults)
            {
                var param = new Param_GenericObject { Name = name, NickName = nickname, Description = description, Owner = Owner };
                param.Data.AddRange(defaults);
                List.Add(param);
                return List.Count - 1;
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            public GH_InputParamManager(GH_Component owner) : base(owner, owner.Params.Input)
            {
            }

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);

            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add(name, nickname, description, access, @default);

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            public GH_OutputParamManager(GH_Component owner) : base(owner, owner.Params.Output)
            {
            }

            public void Register_StringParam(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
        }

        /// <summary>Reads each input from its sources' data or its defaults, and stores the outputs.</summary>
        private class DataAccess : IGH_DataAccess
        {
            private readonly GH_Component component;

            public DataAccess(GH_Component component)
            {
                this.component = component;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                var param = (GH_Param<Types.IGH_Goo>)component.Params.Input[index];
                // Only the first collected item is used, converted with Convert.ChangeType when it
                // is not already a T; the real SDK casts through its goo types and calls
                // SolveInstance once per item.
                var item = param.CollectData().FirstOrDefault();
                if (item == null) return false;
                destination = item is T value ? value : (T)Convert.ChangeType(item, typeof(T));
                return true;
            }

            public bool GetData<T>(string name, ref T destination) => GetData(component.Params.Input.FindIndex(p => p.Name == name), ref destination);

            public bool SetDataList(int index, IEnumerable data)
            {
                var output = component.Params.Output[index];
                output.Data.Clear();
                output.Data.AddRange(data.Cast<object>());
                return true;
            }

            public bool SetDataList(string name, IEnumerable data) => SetDataList(component.Params.Output.FindIndex(p => p.Name == name), data);
        }
    }

    public static class GH_Convert
    {
        public static Rectangle ToRectangle(RectangleF rectangle) => Rectangle.Round(rectangle);
    }
}
