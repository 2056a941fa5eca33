/*
 * A plain List of CProcedureParam, with no members of its own beyond the default constructor.
 */
using System.Collections.Generic;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CProcedureParams : List<CProcedureParam>
    {
        public CProcedureParams()
            : base()
        {
        }

    }

}
