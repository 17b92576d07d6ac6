/*
 * Exposes side-menu commands that open each pipeline stage's file-select view on its own, or open
 * the stage picker, using view names that match the strings SelectViewModel puts in dat.FlowView.
 */
using Prism.Commands;
using NanoTools.ViewModels.Common;
using NanoTools.Views;

namespace NanoTools.ViewModels
{
    class SideMenuViewModel : ViewModelBase
    {
        public SideMenuViewModel() : base()
        {                       
            // Stage commands set dat.IsFlow false before navigating, which undoes a flow composed
            // by SelectViewModel and marks the stage as opened outside a composed flow.
            ConvertFastqViewCommand = new DelegateCommand(() =>
            {
                dat.IsFlow = false;
                ClearMessage();
                NextView(nameof(ConvertFileSelectView));               
            });

            AssemblyViewCommand = new DelegateCommand(() =>
            {
                dat.IsFlow = false;
                ClearMessage();
                NextView(nameof(AssemblyFileSelectView));
            });

            MappingViewCommand = new DelegateCommand(() => {
                dat.IsFlow = false;
                ClearMessage();
                NextView(nameof(MappingFileSelectView));
            });

            DetectViewCommand = new DelegateCommand(() => {
                dat.IsFlow = false;
                ClearMessage();
                NextView(nameof(DetectFileSelectView));
            });

            AnnotationViewCommand = new DelegateCommand(() => {
                dat.IsFlow = false;
                NextView(nameof(AnnotationFileSelectView));
            });

            // Leaves IsFlow untouched; SelectViewModel sets it true when it composes a flow.
            SelectViewCommand = new DelegateCommand(() => {
                ClearMessage();
                NextView(nameof(SelectView));
            });
        }        

        public DelegateCommand ConvertFastqViewCommand { get; }
        public DelegateCommand AssemblyViewCommand { get; }
        public DelegateCommand MappingViewCommand { get; }
        public DelegateCommand DetectViewCommand { get; }
        public DelegateCommand AnnotationViewCommand { get; }
        public DelegateCommand SelectViewCommand { get; }

        /// <summary>
        /// The side menu has no inputs, so validation, parameter copying and execution do nothing;
        /// only loading clears messages.
        /// </summary>
        public override void CheckParameterImplement()
        {
            
        }

        public override void SetParameterImplement()
        {
                      
        }

        public override void OnloadViewImplement()
        {
            ClearMessage();
        }

        public override void ProcExecuteImplement()
        {
           
        }

        /// <summary>
        /// Back from the side menu goes to the main menu, the same target as SelectViewModel.
        /// </summary>
        public override string BackViewName() => nameof(MenuView);      
    
    }
}
