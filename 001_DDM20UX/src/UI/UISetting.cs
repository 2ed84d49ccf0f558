/*
 * Holds process-wide UI sizing values as static fields that any window can read. ResizedScale also
 * notifies other listeners: a real change sends the ratio of new to old scale over
 * ClassApp2AppCommunication, and CustomDialog applies that ratio to its content width.
 */
using DorreTia;
using ModernWpf;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Threading;
using ThreadState = System.Threading.ThreadState;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DDMExtension;
using static System.Net.Mime.MediaTypeNames;
using System.Windows.Media.Media3D;
using static System.Net.WebRequestMethods;
using DorreTia.Communication;
using static DorreTia.Communication.ClassApp2AppCommunication;
using static DDM2._0_UX.FormHandler;
using System.Printing;



namespace DDM2._0_UX.UI
{
    public class UISetting
    {
	    public static float Scale = 1f;
		public static int BasicUIWidth = 690;
		public static int BasicUIHeight = 700;

        public static int MainUIWidth = 1281;
        public static int MainUIHeight = 768;

        public static int MainListViewWidth = 405;

        /// <summary>
        /// Starts at 1; the setter keeps it in step with the scale ratios it broadcasts.
        /// </summary>
        private static float _ResizedScale = 1; // for controls include child controls that specified by user
        public static float ResizedScale
        {
            get
            {
                return _ResizedScale;
            }
            set
            {
                // Setting the same value sends nothing, so repeated assignments do not rescale
                // dialogs twice.
                if (_ResizedScale != value)
                {
                    CommunityDataStruct sendData = new CommunityDataStruct();
                    sendData.AddVal("Job", (byte)TargetJob.AppCommandUpdateContentDialogSize);
                    // The ratio is computed before the field is updated. Example: going from 1.0
                    // to 1.25 sends 1.25, and going back to 1.0 sends 0.8.
                    sendData.AddVal("scaleValue", value / _ResizedScale);
                    ClassApp2AppCommunication.GetInstance().Send(sendData);

                    _ResizedScale = value;
                }
            }
        }

    }
}
