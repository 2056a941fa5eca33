/*
 * Defines the GOODBYE_TO_PANEL request with one required callback code. Init declares it by adding
 * a non-nullable GOODBYECALLBACKCODES parameter at index 0 to m_Parameters and sets a Timeout of
 * 5000.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_GoodbyeToPanel : CProcedureRequest
    {

        #region Constructors

        public CITIProc_GoodbyeToPanel()
            : base()
        {
        }

        #endregion

        #region Enuemration for GOODBYECALLBACKCODES
        /// <summary>
        /// CLOSE_CONNECTION has the same value as WILLNOTCALLBACK, 0, so either name yields the
        /// same code.
        /// </summary>
        public enum GOODBYECALLBACKCODES : int
        {
            WILLNOTCALLBACK = 0,
            WILLCALLBACK = 1,

            // The name the job processors use when they end the session.
            CLOSE_CONNECTION = WILLNOTCALLBACK
        }
        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "GOODBYE_TO_PANEL";
            this.MaxParams = 1;
            this.MinParams = 1;
            this.Timeout = 5000;
            m_Parameters.Add(new CProcedureParam("idWillCallback", 0, typeof(GOODBYECALLBACKCODES), false));
        }

        #endregion

    }
}
