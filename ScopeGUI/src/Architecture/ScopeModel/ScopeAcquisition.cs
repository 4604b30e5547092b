/*
 * Gives the GUI a cached view of one scope acquisition configuration: run flag, remaining
 * recording time, start and stop availability, status text, current state and last error.
 * LoadModel runs once at construction. It caches each attribute with its current value and
 * subscribes to ValueChanged for run, remaining time, start, stop, status and current state. Each
 * handler refreshes the cached field before raising the matching event, so listeners reading the
 * property see the new value. Only Run and KeepTrace are written back to the model. The error
 * strings are read from the model on every get.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeAcquisition
    {
        private readonly IConfiguration scopeAcquisitionConfig;
        private bool keepTrace;
        private ParametersManager.Valorizations.Attributes.BooleanAttribute modelKeepTrace;
        private ParametersManager.Valorizations.Attributes.StringAttribute modelLastErrorMessage;
        private ParametersManager.Valorizations.Attributes.StringAttribute modelLastErrorService;
        private ParametersManager.Valorizations.Attributes.DoubleAttribute modelRemainingTime;
        private ParametersManager.Valorizations.Attributes.BooleanAttribute modelRun;
        private Int32EnumAttribute modelScopeStateCurrent;
        private ParametersManager.Valorizations.Attributes.BooleanAttribute modelStartEnable;
        private ParametersManager.Valorizations.Attributes.StringAttribute modelStatus;
        private ParametersManager.Valorizations.Attributes.BooleanAttribute modelStopEnable;
        private double remainingTime;
        private bool run;
        private ScopeStates scopeStateCurrent;
        private bool startEnable;
        private string status;
        private bool stopEnable;
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler RemainingTimeChange = delegate { };

        public event EventHandler StatusChange = delegate { };

        public event EventHandler StartEnableChange = delegate { };

        public event EventHandler StopEnableChange = delegate { };

        public event EventHandler RunChange = delegate { };

        public event EventHandler ScopeStateCurrentChanged = delegate { };

        public ScopeAcquisition(IConfiguration scopeAcquisitionConfig)
        {
            this.scopeAcquisitionConfig = scopeAcquisitionConfig;
            // 180 is the fallback. LoadModel replaces it only when the configuration returns a
            // WindowPoints attribute.
            WindowPoints = 180;
            LoadModel();
        }

        public bool Run
        {
            get { return run; }
            set
            {
                // The model is written even when the value is unchanged. If the model raises
                // ValueChanged for this write, modelRun_ValueChanged re-reads run and raises
                // RunChange.
                run = value;
                modelRun.Value = run;
            }
        }

        public double RemainingTime
        {
            get { return remainingTime; }
        }

        public bool KeepTrace
        {
            get { return keepTrace; }
            // No handler is attached to modelKeepTrace, so keepTrace changes only through this
            // setter and the initial load.
            set
            {
                keepTrace = value;
                modelKeepTrace.Value = keepTrace;
            }
        }

        public bool StartEnable
        {
            get { return startEnable; }
        }

        public bool StopEnable
        {
            get { return stopEnable; }
        }

        public string Status
        {
            get { return status; }
        }

        /// <summary>
        /// Not cached and raises no change event; each get reads the model attribute's current
        /// value.
        /// </summary>
        public string LastErrorService
        {
            get { return modelLastErrorService.Value; }
        }

        public string LastErrorMessage
        {
            get { return modelLastErrorMessage.Value; }
        }

        public ScopeStates ScopeStateCurrent
        {
            get { return scopeStateCurrent; }
        }

        /// <summary>
        /// Assigning this property does not write to the model.
        /// </summary>
        public double WindowPoints { get; set; }

        /// <summary>
        /// Each value is read before its handler is attached, so loading raises no events. The
        /// direct casts throw if an attribute has a different type. A missing attribute makes the
        /// value read throw, except for ScopeStateCurrent and WindowPoints, which are checked for
        /// null.
        /// </summary>
        private void LoadModel()
        {
            modelRun = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("Run");
            run = modelRun.Value;
            modelRun.ValueChanged += modelRun_ValueChanged;

            modelRemainingTime = (DoubleAttribute)scopeAcquisitionConfig.GetAttribute("RemainingRecordingTime");
            remainingTime = modelRemainingTime.Value;
            modelRemainingTime.ValueChanged += modelRemainingTime_ValueChanged;

            modelKeepTrace = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("KeepTraceActivated");
            keepTrace = modelKeepTrace.Value;

            modelStartEnable = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("StartEnable");
            startEnable = modelStartEnable.Value;
            modelStartEnable.ValueChanged += modelStartEnable_ValueChanged;

            modelStopEnable = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("StopEnable");
            stopEnable = modelStopEnable.Value;
            modelStopEnable.ValueChanged += modelStopEnable_ValueChanged;

            modelStatus = (StringAttribute)scopeAcquisitionConfig.GetAttribute("Status");
            status = modelStatus.Value;
            modelStatus.ValueChanged += modelStatus_ValueChanged;

            modelLastErrorMessage = (StringAttribute)scopeAcquisitionConfig.GetAttribute("LastErrorMessage");

            modelLastErrorService = (StringAttribute) scopeAcquisitionConfig.GetAttribute("LastErrorService");

            // The as cast tolerates a missing or differently typed attribute. In that case
            // scopeStateCurrent keeps its default value 0 and no handler is attached.
            modelScopeStateCurrent = scopeAcquisitionConfig.GetAttribute("ScopeStateCurrent") as Int32EnumAttribute;
            if (modelScopeStateCurrent != null)
            {
                scopeStateCurrent = (ScopeStates)modelScopeStateCurrent.AsObject();
                modelScopeStateCurrent.ValueChanged += modelScopeStateCurrent_ValueChanged;
            }

            var doubleAttribute = (DoubleAttribute) scopeAcquisitionConfig.GetAttribute("WindowPoints");
            if (doubleAttribute != null)
            {
                WindowPoints = doubleAttribute.Value;
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one reads the value from the attribute passed in rather
        /// than from the stored field. It converts the value to ScopeStates and updates the cache
        /// before raising ScopeStateCurrentChanged.
        /// </summary>
        private void modelScopeStateCurrent_ValueChanged(object sender,
            ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            scopeStateCurrent = (ScopeStates)attribute.AsObject();
            ScopeStateCurrentChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reached both from model-side changes and from writes made by the Run setter.
        /// </summary>
        private void modelRun_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            run = modelRun.Value;
            RunChange(this, EventArgs.Empty);
        }

        private void modelStatus_ValueChanged(object sender,
            ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            status = modelStatus.Value;
            StatusChange(this, EventArgs.Empty);
        }

        private void modelStopEnable_ValueChanged(object sender,
            ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            stopEnable = modelStopEnable.Value;
            StopEnableChange(this, EventArgs.Empty);
        }

        private void modelStartEnable_ValueChanged(object sender,
            ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            startEnable = modelStartEnable.Value;
            StartEnableChange(this, EventArgs.Empty);
        }

        /// <summary>
        /// Remaining recording time is read-only here. This handler is the only thing that updates
        /// it after loading.
        /// </summary>
        private void modelRemainingTime_ValueChanged(object sender,
            ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            remainingTime = modelRemainingTime.Value;
            RemainingTimeChange(this, EventArgs.Empty);
        }
    }
}
