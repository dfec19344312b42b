/*
 * Runs as a Windows service that hosts three WCF services. Starting opens one ServiceHost per
 * service type and keeps each in a list. Stopping walks that list, shuts each host down and
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceProcess;
using AuthenticationWebService;
using LogsWebServiceLibrary;

namespace WcfHostWindowsService
{
    public class HostWindowsService : ServiceBase
    {
        /// <summary>
        /// Holds only hosts whose Open call returned, so OnStop shuts down exactly the hosts that
        /// were started.
        /// </summary>
        private readonly List<ServiceHost> _serviceHosts;

        public HostWindowsService()
        {
            InitializeComponent();
            _serviceHosts = new List<ServiceHost>();
        }
        
        protected override void OnStart(string[] args)
        {
            RunWebService(typeof(XmlAuthenticationService));
            RunWebService(typeof(AuditTrailWebService));
            RunWebService(typeof(LoginLogWebService));
        }

        private void RunWebService(Type serviceType)
        {
            var serviceHost = new ServiceHost(serviceType);
            serviceHost.Faulted += ServiceHostOnFaulted;
            serviceHost.Open();
            // If Open throws, this host is never added to the list, and hosts opened earlier in
            // OnStart stay in it.
            _serviceHosts.Add(serviceHost);
        }

        private void ServiceHostOnFaulted(object sender, EventArgs eventArgs)
        {
           
        }

        protected override void OnStop()
        {
            foreach (var serviceHost in _serviceHosts)
            {
                // A faulted host cannot be closed, only aborted.
                if (serviceHost.State == CommunicationState.Faulted)
                    serviceHost.Abort();
                else
                    serviceHost.Close();
            }
            // Clearing the list lets a later OnStart begin empty instead of shutting down old
            // hosts a second time.
            _serviceHosts.Clear();
        }

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "HostWindowsService";
        }

        #endregion
    }
}
