/*
 * Carries one automation's id together with the reasons it is not ready, each reason paired with
 * an untyped value. The constructor stores the list reference as passed, and the getter returns
 * that same instance, so the sender and every reader share one list.
 */
using MITEVEX.Models.EngineModels.Automations;
using System;
using System.Collections.Generic;

namespace MITEVEX.Engine.Automations
{
    public class AutomationWorkerReadyStateChangedParams
    {
        public AutomationWorkerReadyStateChangedParams(Guid automationId, List<KeyValuePair<AutomationNotReadyReason, object>> automationNotReadyReasons)
        {
            _automationId = automationId;
            _automationNotReadyReasons = automationNotReadyReasons;
        }

        private Guid _automationId;

        public Guid AutomationId => _automationId;


        private List<KeyValuePair<AutomationNotReadyReason, object>> _automationNotReadyReasons;
        public List<KeyValuePair<AutomationNotReadyReason, object>> AutomationNotReadyReasons => _automationNotReadyReasons;
    }
}
