/*
 * Lets the user choose which analysis stages (convert, assemble, mapping, detect, annotate) to
 * chain and which tool runs each stage, then turns those choices into an ordered list of view
 * names stored on the shared dat object. Every property setter goes through the SetProperty
 * override, which reruns ComposeWorkFlow, so dat.FlowView and the cached next view stay in step
 * with the UI. CheckParameterImplement checks that at least one stage is on and that a chain
 * starting at convert or assemble includes the stages in between. SetParameterImplement copies the
 * choices onto dat, and ProcExecuteImplement navigates to the computed next view.
 */
using Unity;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using NanoTools.ViewModels.Common;
using NanoTools.Views;

namespace NanoTools.ViewModels
{
    class SelectViewModel : ViewModelBase
    {
        /// <summary>
        /// Each stage has a list of offered tool names for its dropdown and the chosen name;
        /// ComposeWorkFlow maps the chosen name to a tool view by exact, case-sensitive string
        /// comparison.
        /// </summary>
        protected ObservableCollection<string> selectConvert;
        protected string selectedConvert;

        protected ObservableCollection<string> selectAssemble;
        protected string selectedAssemblel;

        protected ObservableCollection<string> selectMapping;
        protected string selectedMapping;

        protected ObservableCollection<string> selectDetect;
        protected string selectedDetect;

        protected ObservableCollection<string> selectAnnotate;
        protected string selectedAnnotate;

        /// <summary>
        /// Stage switches; ComposeWorkFlow reads them in the fixed order convert, assemble,
        /// mapping, detect, annotate, which is also the order of the tool views in the flow.
        /// </summary>
        private bool isConvert;
        private bool isAssemble;
        private bool isMapping;
        private bool isDetect;
        private bool isAnnotate;

        /// <summary>
        /// View name produced by the last completed ComposeWorkFlow run; it stays null until a run
        /// happens while dat is set.
        /// </summary>
        private string selectToView;

        /// <summary>
        /// Calls ComposeWorkFlow after every set, even when the value is unchanged and the base
        /// returns false, so any toggle or dropdown change immediately rewrites dat.FlowView.
        /// </summary>
        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            bool isSet = base.SetProperty(ref storage, value, propertyName);
            ComposeWorkFlow();
            return isSet;
        }

        #region bindable
        public ObservableCollection<string> SelectConvert
        {
            get
            {
                return selectConvert;
            }
            set
            {
                SetProperty(ref selectConvert, value);
            }
        }

        public string SelectedConvert
        {
            get
            {
                return selectedConvert;
            }
            set
            {                              
                SetProperty(ref selectedConvert, value);
            }
        }
        public ObservableCollection<string> SelectAssemble
        {
            get
            {
                return selectAssemble;
            }
            set
            {
                SetProperty(ref selectAssemble, value);
            }
        }

        public string SelectedAssemblel
        {
            get
            {
                return selectedAssemblel;
            }
            set
            {                             
                SetProperty(ref selectedAssemblel, value);               
            }
        }

        public ObservableCollection<string> SelectMapping
        {
            get
            {
                return selectMapping;
            }
            set
            {
                SetProperty(ref selectMapping, value);
            }
        }
        public string SelectedMapping
        {
            get
            {
                return selectedMapping;
            }
            set
            {                
                SetProperty(ref selectedMapping, value);
            }
        }
        public ObservableCollection<string> SelectDetect
        {
            get
            {
                return selectDetect;
            }
            set
            {
                SetProperty(ref selectDetect, value);
            }
        }
        public string SelectedDetect
        {
            get
            {
                return selectedDetect;
            }
            set
            {             
                SetProperty(ref selectedDetect, value);
            }
        }

        public ObservableCollection<string> SelectAnnotate
        {
            get
            {
                return selectAnnotate;
            }
            set
            {
                SetProperty(ref selectAnnotate, value);
            }
        }
        public string SelectedAnnotate
        {
            get
            {
                return selectedAnnotate;
            }
            set
            {                 
                SetProperty(ref selectedAnnotate, value);              
            }
        }

        public bool IsConvert
        {
            get
            {
                return isConvert;
            }
            set
            {
                SetProperty(ref isConvert, value);
            }
        }

        public bool IsAssemble
        {
            get
            {
                return isAssemble;
            }
            set
            {
                SetProperty(ref isAssemble, value);
            }
        }

        public bool IsMapping
        {
            get
            {
                return isMapping;
            }
            set
            {
                SetProperty(ref isMapping, value);
            }
        }

        public bool IsDetect
        {
            get
            {
                return isDetect;
            }
            set
            {
                SetProperty(ref isDetect, value);
            }
        }

        public bool IsAnnotate
        {
            get
            {
                return isAnnotate;
            }
            set
            {
                SetProperty(ref isAnnotate, value);
            }
        }

        #endregion

        public SelectViewModel() : base()
        {
            #region dropdown-menu
            // The option lists and defaults are assigned to fields directly, which skips
            // SetProperty, so no workflow is composed for them here.
            selectConvert = new ObservableCollection<string>() { "nanopolish", "poretools" };
            selectedConvert = "poretools";

            selectAssemble = new ObservableCollection<string>() { "canu" };
            selectedAssemblel = "canu";

            selectMapping = new ObservableCollection<string>() { "BWA", "GraphMap" };
            selectedMapping = "GraphMap";            

            selectDetect = new ObservableCollection<string>() { "Sniffles", "SNVSniffer", "Platypus" };
            selectedDetect = "SNVSniffer";

            selectAnnotate = new ObservableCollection<string>() { "snpEff" };
            selectedAnnotate = "snpEff";
            #endregion

            // These go through the properties, so each one triggers ComposeWorkFlow, which returns
            // early while dat is null. The defaults turn on convert, mapping and detect.
            IsConvert = true;
            IsAssemble = false;
            IsMapping = true;
            IsDetect = true;
            IsAnnotate= false;

        }

        

        /// <summary>
        /// Recomputes first so the navigation target reflects the current switches, even if no
        /// setter has run since dat became available.
        /// </summary>
        public override void ProcExecuteImplement()
        {
            ComposeWorkFlow();
            NextView(selectToView);
        }

        /// <summary>
        /// Builds the flow list in this order: MenuView, SelectView, the file-select view of the
        /// first enabled stage, one tool view per enabled stage, then ProcessView. With the
        /// defaults (poretools, GraphMap, SNVSniffer) it yields MenuView, SelectView,
        /// ConvertFileSelectView, PoretoolsView, GraphMapView, SNVSnifferView, ProcessView.
        /// </summary>
        public void ComposeWorkFlow()
        {
            // Without the shared data object there is nowhere to store the flow, so nothing is
            // computed and selectToView keeps its previous value.
            if (dat == null)
            {
                return;
            }
                        
            string targetFile;

            // Only the earliest enabled stage contributes a file-select view; later stages add
            // only their tool view. With no stage enabled this falls back to MenuView, giving
            // MenuView, SelectView, MenuView, ProcessView.
            if (isConvert)
            {
                targetFile = typeof(ConvertFileSelectView).Name;
            }else if (isAssemble)
            {
                targetFile = typeof(AssemblyFileSelectView).Name;
            }else if (isMapping)
            {
                targetFile = typeof(MappingFileSelectView).Name;
            }else if (isDetect)
            {
                targetFile = typeof(DetectFileSelectView).Name;
            }else if (IsAnnotate)
            {
                targetFile = typeof(AnnotationFileSelectView).Name;
            }
            else
            {
                targetFile = typeof(MenuView).Name;
            }

            List<string> selectView = new List<string>();
            selectView.Add(typeof(MenuView).Name);
            selectView.Add(typeof(SelectView).Name);
            selectView.Add(targetFile);

            // Each enabled stage also writes its chosen tool name to dat. A name with no matching
            // branch only logs a debug message and adds no view, so that stage is left out of the
            // flow.
            if (isConvert)
            {
                dat.ConvertTool = selectedConvert;
                if (selectedConvert == "nanopolish")
                {
                    selectView.Add(typeof(NanopolishView).Name);
                }else if (selectedConvert == "poretools")
                {
                    selectView.Add(typeof(PoretoolsView).Name);
                }
                else
                {
                    Debug.WriteLine("nanotools execute external program error not found Convert view");
                }
            }

            if (isAssemble)
            {
                dat.AssembleTool = selectedAssemblel;
                if (selectedAssemblel == "canu")
                {
                    selectView.Add(typeof(CanuView).Name);
                }
                else
                {
                    Debug.WriteLine("nanotools execute external program error not found Assemble view");
                }
            }

            if (isMapping)
            {
                dat.MappingTool = selectedMapping;
                if (selectedMapping == "BWA")
                {
                    selectView.Add(typeof(BwaView).Name);
                }else if (selectedMapping == "GraphMap")
                {
                    selectView.Add(typeof(GraphMapView).Name);
                }
                else
                {
                    Debug.WriteLine("nanotools execute external program error not found Mapping view");
                }
            }

            if (isDetect)
            {
                dat.DetectTool = selectedDetect;
                if (selectedDetect == "NanoSV")
                {
                    selectView.Add(typeof(NanoSVView).Name);
                }else if (selectedDetect == "Sniffles")
                {
                    selectView.Add(typeof(SnifflesView).Name);
                }else if (selectedDetect == "Platypus")
                {
                    selectView.Add(typeof(PlatypusView).Name);
                }else if(selectedDetect == "SNVSniffer")
                {
                    selectView.Add(typeof(SNVSnifferView).Name);
                }
                else
                {
                    Debug.WriteLine("nanotools execute external program error not found Detect view");
                }
            }

            if (IsAnnotate)
            {
                dat.AnnotateTool = selectedAnnotate;
                if (selectedAnnotate == "snpEff")
                {
                    selectView.Add(typeof(SnpEffView).Name);
                }
                else
                {
                    Debug.WriteLine("nanotools execute external program error not found Annotate view");
                }
            }

            selectView.Add(typeof(ProcessView).Name);

            // IsFlow is set true here and set false by SideMenuViewModel's stage commands, which
            // tells a composed flow apart from a stage opened on its own.
            dat.IsFlow = true;
            dat.FlowView = selectView;

            // WorkFlowNextView runs after FlowView is assigned, so it sees the list just built.
            selectToView = WorkFlowNextView();
        }

        public override void CheckParameterImplement()
        {
            // True when any of the five switches is on, which clears all five errors; when all are
            // off, every switch gets the same error. Clearing comes first so the dependency errors
            // added below survive the same pass.
            if (!(!isConvert && !isAssemble && !isMapping && !isDetect) || IsAnnotate)
            {
                RemoveError(nameof(IsConvert));
                RemoveError(nameof(IsAssemble));
                RemoveError(nameof(IsMapping));
                RemoveError(nameof(IsDetect));
                RemoveError(nameof(IsAnnotate));
            }
            else
            {
                AddError(nameof(IsConvert), "not select?");
                AddError(nameof(IsAssemble), "not select?");
                AddError(nameof(IsMapping), "not select?");
                AddError(nameof(IsDetect), "not select?");
                AddError(nameof(IsAnnotate), "not select?");
            }

            // A chain that starts at convert or assemble must pass through mapping before detect.
            // For example, convert plus detect without mapping flags IsMapping, while detect on
            // its own is accepted.
            if (IsDetect)
            {
                if (isConvert || isAssemble)
                {
                    if (!isMapping)
                    {
                        AddError(nameof(IsMapping), "not select?");
                    }
                }
            }

            // Annotation after convert or assemble needs both mapping and detect, and both are
            // flagged if either is missing. For example, assemble plus annotate flags IsMapping
            // and IsDetect.
            if (IsAnnotate)
            {
                if (isConvert || isAssemble)
                {
                    if (!isMapping || !isDetect)
                    {
                        AddError(nameof(IsMapping), "not select?");
                        AddError(nameof(IsDetect), "not select?");
                    }
                }
            }


        }

        /// <summary>
        /// Copies every switch and every chosen tool name onto dat, including the tools of disabled
        /// stages, whereas ComposeWorkFlow writes tool names only for enabled stages.
        /// </summary>
        public override void SetParameterImplement()
        {
            dat.IsConvert = IsConvert;
            dat.IsAssemble = IsAssemble;
            dat.IsMapping = IsMapping;
            dat.IsDetect = IsDetect;
            dat.IsAnnotate = IsAnnotate;

            dat.ConvertTool = selectedConvert;
            dat.AssembleTool = selectedAssemblel;
            dat.MappingTool = selectedMapping;
            dat.DetectTool = selectedDetect;
            dat.AnnotateTool = selectedAnnotate;
            
        }

        /// <summary>
        /// Recomputes on load, when dat may now be available, so selectToView and dat.FlowView are
        /// ready before the user executes.
        /// </summary>
        public override void OnloadViewImplement()
        {
            ComposeWorkFlow();
        }

        /// <summary>
        /// Going back from the stage picker returns to the main menu.
        /// </summary>
        public override string BackViewName() => typeof(MenuView).Name;
    }
}
