/*
 * Routes panel checks by model ID. Each public method reads the panel's FullObjectID, keeps only
 * the text before the first dot, and hands the work to the checker class matched by that prefix.
 * Validate returns a pass/fail result, ValidateAccount checks a panel account, and
 * LimitPropertyAccess applies user-rights limits to a panel. All three use the same prefix rule
 * and the same set of model IDs, and the eight NX IDs from 103 to 140 all go through
 * NXCommonValidation. IDs that match no case are left alone: Validate reports them as valid and
 * the other two methods do nothing. No state is kept between calls.
 */
using System;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
    /// <summary>
    /// Has only static dispatch methods, so callers use the class name and never need an instance.
    /// </summary>
    public class PanelValidation
    {
        /// <summary>
        /// Being protected, this constructor can only be called from a derived class, so outside
        /// code cannot create the class.
        /// </summary>
        protected PanelValidation()
        {
        }

        /// <summary>
        /// Returns true when the panel passes the checks for its model and false otherwise.
        /// showErrors is passed unchanged to every checker it calls, so each checker decides how
        /// errors are shown.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // A missing panel or missing ID counts as valid, not as a failure, so a panel with no
            // model to check never yields false.
            if (panel == null || panel.FullObjectID == null) return true;

            // Stays true when the prefix matches no case below, so a model with no checker passes
            // without any check.
            bool isValid = true;

            String model = panel.FullObjectID;

            // Only the part before the first dot picks the checker, so "103.2" becomes "103". A
            // dot at index 0 is not above 0, so an ID such as ".5" is kept whole and then matches
            // no case.
            if (model.IndexOf(".") > 0) model = model.Substring(0, model.IndexOf("."));

            // Most prefixes map to a single checker. The NX prefixes from 103 on run two checkers,
            // and the result is true only if both pass.
            switch (model)
            {
                case "6":
                    {
                        isValid = Concord3Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "70":
                    {
                        isValid = Concord4Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "80":
                    {
                        isValid = Concord4ExpressValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "1":
                    {
                        isValid = Simon2Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "90":
                    {
                        isValid = Simon3xValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "91":
                    {
                        isValid = Simon3v5Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "50":
                    {
                        isValid = SimonXTValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "51":
                    {
                        isValid = SimonXTEMEAValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "65":
                    {
                        isValid = CareGardValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "2":
                    {
                        isValid = ConcordExpressValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "5":
                    {
                        isValid = AllegroValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "83":
                    {
                        isValid = EuroConcordValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "103":
                    {
                        // The shared NX checks run first, and && short-circuits. If
                        // NXCommonValidation returns false, NX8EValidation is never called, so its
                        // errors are not reported on that call.
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX8EValidation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "110":
                    {
                        // The same pair of checkers is used again for prefix 140 below.
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX8V2Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "115":
                    {
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX6V2Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "120":
                    {
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX4V2Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "125":
                    {
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX8Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "130":
                    {
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX6Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "135":
                    {
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX4Validation.Validate(obj, panel, showErrors);
                        break;
                    }
                case "140":
                    {
                        // Prefix 140 runs exactly the same checks as prefix 110.
                        isValid = NXCommonValidation.Validate(obj, panel, showErrors) && NX8V2Validation.Validate(obj, panel, showErrors);
                        break;
                    }
            }

            // When a checker returns false, that result is passed straight to the caller.
            return isValid;
        }

        /// <summary>
        /// Runs the account-level check for the panel's model. Nothing is returned here, so any
        /// outcome is left to the checker that is called.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            // Each link from the account to its panel details is tested in order, so the
            // FullObjectID read below cannot throw on a missing object.
            if (panelAccount == null || panelAccount.Panel == null || panelAccount.Panel.PanelDetails == null) return;

            String model = panelAccount.Panel.PanelDetails.FullObjectID;

            // As in Validate, only the part before the first dot picks the checker, so "70.1" is
            // dispatched as "70".
            if (model != null && model.IndexOf(".") > 0) model = model.Substring(0, model.IndexOf("."));
            // Unlike Validate, a null FullObjectID is not rejected up front. The null test above
            // skips the trim, and a switch on a null string matches no case, so no checker runs.
            switch (model)
            {
                case "6":
                    {
                        Concord3Validation.ValidateAccount(panelAccount);
                        break;
                    }
                case "70":
                    {
                        Concord4Validation.ValidateAccount(panelAccount);
                        break;
                    }
                case "80":
                    {
                        Concord4ExpressValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "1":
                    {
                        Simon2Validation.ValidateAccount(panelAccount);
                        break;
                    }
                case "90":
                    {
                        Simon3xValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "91":
                    {
                        Simon3v5Validation.ValidateAccount(panelAccount);
                        break;
                    }
                case "50":
                    {
                        SimonXTValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "51":
                    {
                        SimonXTEMEAValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "65":
                    {
                        CareGardValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "2":
                    {
                        ConcordExpressValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "5":
                    {
                        AllegroValidation.ValidateAccount(panelAccount);
                        break;
                    }
                case "83":
                    {
                        EuroConcordValidation.ValidateAccount(panelAccount);
                        break;
                    }
                // All NX prefixes share one account check. Unlike Validate, there is no separate
                // step for each NX model here.
                case "103":
                case "110":
                case "115":
                case "120":
                case "125":
                case "130":
                case "135":
                case "140":
                    {
                        NXCommonValidation.ValidateAccount(panelAccount);
                        break;
                    }
            }
        }

        /// <summary>
        /// Passes oUserRights to the checker for the panel's model, which applies the limits.
        /// oUserRights is not tested here and reaches the checker exactly as given.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            // Returns early so that FullObjectID is never read from a null panel. A null
            // FullObjectID is handled by the null test on the trim and then matches no case.
            if (panelDetails == null) return;

            // As in Validate, only the part before the first dot picks the checker.
            String model = panelDetails.FullObjectID;
            if (model != null && model.IndexOf(".") > 0) model = model.Substring(0, model.IndexOf("."));
            switch (model)
            {
                case "6":
                    {
                        Concord3Validation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "70":
                    {
                        Concord4Validation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "80":
                    {
                        Concord4ExpressValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "1":
                    {
                        Simon2Validation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "90":
                    {
                        Simon3xValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "91":
                    {
                        Simon3v5Validation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "50":
                    {
                        SimonXTValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "51":
                    {
                        SimonXTEMEAValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "65":
                    {
                        CareGardValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "2":
                    {
                        ConcordExpressValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "5":
                    {
                        AllegroValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                case "83":
                    {
                        EuroConcordValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
                // As in ValidateAccount, every NX prefix goes only to NXCommonValidation, with no
                // separate call for each model.
                case "103":
                case "110":
                case "115":
                case "120":
                case "125":
                case "130":
                case "135":
                case "140":
                    {
                        NXCommonValidation.LimitPropertyAccess(panelDetails, oUserRights);
                        break;
                    }
            }
        }
    }
}
