using System.ServiceProcess;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// A Windows service of the program, by name: its status, and the custom commands it takes.
    /// </summary>
    internal class ServiceControlUtils
    {
        private readonly string _serviceName;

        public ServiceControlUtils(string serviceName)
        {
            _serviceName = serviceName;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                using var controller = new ServiceController(_serviceName);
                return controller.Status;
            }
        }

        /// <summary>
        /// Sends a custom command (128-255) to the service.
        /// </summary>
        public void Execute(int command)
        {
            using var controller = new ServiceController(_serviceName);
            controller.ExecuteCommand(command);
        }
    }
}
