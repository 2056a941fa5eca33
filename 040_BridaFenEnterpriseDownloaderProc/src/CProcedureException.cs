/*
 * Exception for failures in a procedure call, optionally carrying the IProcedureInfo of the
 * procedure involved.
 */
using System;
using CommonTools.Exceptions;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CProcedureException : CCustomException
    {
        protected IProcedureInfo m_ProcedureRequest;

        public CProcedureException()
        {
        }

        /// <summary>
        /// The message is built from proc.Name, so proc must not be null; only this constructor
        /// sets ProcedureRequest, which stays null for the others.
        /// </summary>
        public CProcedureException(IProcedureInfo proc)
            : base(String.Format("\nError in procedure call : {0}", proc.Name))
        {
            m_ProcedureRequest = proc;
        }

        public CProcedureException(string  message)
            : base(message)
        {
        }

        public CProcedureException(string  message, Exception inner)
            : base(message, inner)
        {
        }

        public IProcedureInfo ProcedureRequest
        {
            get
            {
                return m_ProcedureRequest;
            }
        }

        /// <summary>
        /// Builds the message a derived exception keeps in m_MessageOverride.
        /// </summary>
        protected virtual string GenerateMessage()
        {
            return base.Message;
        }
    }
}
