/*
 * Wraps TransServer calls for the job server. GlobalInit fetches parameter lists and reshapes each
 * returned DataSet into two-dimensional object arrays through the FillArray overloads. The
 * register, unregister and scheduled-job methods forward positional object arrays to a fresh
 * TransServer on each call. No state is kept between calls, and each method needs only the
 * connection string passed as scConnect.
 */
using System;
using System.Data;
using BridaFen.Enterprise.Downloader.Server;
using RemotingJobServer;
using System.Runtime.InteropServices;


namespace E3Load
{
    /// <summary>
    /// Used by the Job Server to load global parameters, register servers and get scheduled jobs.
    /// </summary>
    public class GlobalLoad
    {

        public GlobalLoad()
        {
        }

        /// <summary>
        /// Only jobDoType and folders are read and replaced here. Each goes through the same steps:
        /// build the filter array, call GetParameters with the matching ParamType, then overwrite
        /// the ref argument with FillArray's result.
        /// </summary>
        public void GlobalInit(string scConnect, ref  object accntExts, ref  object folders, ref  object sysSetup,
        ref  object unscheduledCallin, ref  object loadConflict, ref  object panelTypes, ref object panelStatus,
        ref object jobDoType, ref object jobCallType, ref object jobStatus)

        {
            TransServer trans = new TransServer();
            object[] pvValue; DataSet ds;


            // An argument holding an ErrorWrapper is left exactly as passed, and no query is made
            // for it.
            if (!(jobDoType is ErrorWrapper))
            {
                if (RemotingJobServer.VariantTools.VariantIsVariantArray(jobDoType))
                {
                    // Copies the variant array into an object[] one longer than its upper bound,
                    // reading indices from 0; an array with upper bound 2 gives a three-element
                    // filter.
                    pvValue = new object[((Array)jobDoType).GetUpperBound(0) + 1];
                    for (int i = 0; i <= ((Array)jobDoType).GetUpperBound(0); i++)
                    {
                        pvValue[i] = ((Array)jobDoType).GetValue(i);
                    }
                }
                else
                {
                    // A non-array argument becomes the single filter value 0.
                    pvValue = new object[] { 0 };
                }
                ds = trans.GetParameters(scConnect, ParamType.ParamType_JobDoType, pvValue);
                // The ref argument changes type here: on return it holds an object[,] instead of
                // what the caller passed in.
                jobDoType = FillArray(ds);
            }

            if (!(folders is ErrorWrapper))
            {
                if (RemotingJobServer.VariantTools.VariantIsVariantArray(folders))
                {
                    pvValue = new object[((Array)folders).GetUpperBound(0) + 1];
                    for (int i = 0; i <= ((Array)folders).GetUpperBound(0); i++)
                    {
                        pvValue[i] = ((Array)folders).GetValue(i);
                    }
                }
                else
                {
                    pvValue = new object[] { 0 };
                }
                ds = trans.GetParameters(scConnect, ParamType.ParamType_Folders, pvValue);
                folders = FillArray(ds);
            }
        }

        /// <summary>
        /// Fills a two dimensional object array with the contents of a DataSet
        /// </summary>
        /// <param name="ds">The data from the database</param>
        /// <returns>a two dimensional object array</returns>
        private object[,] FillArray(DataSet ds)
        {
            object[,] result = null;

            // An empty result (null DataSet, no tables, or a first table with no rows) yields a
            // 1x1 array holding an empty string, so callers never get null. Only the first table's
            // row count is tested; a later empty table becomes its own 1x1 placeholder.
            if ((ds != null) && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables.Count == 1)
                {
                    result = FillArray(ds.Tables[0]);
                }
                else
                {
                    // With several tables the result is a single row of cells, each holding that
                    // table's own two-dimensional array; three tables give object[1,3].
                    result = new object[1, ds.Tables.Count];

                    for (int j = 0; j < ds.Tables.Count; j++)
                    {
                        result[0, j] = FillArray(ds.Tables[j]);
                    }
                }
            }
            else
            {
                result = new object[1, 1];
                result[0, 0] = "";
            }

            return result;

        }

        /// <summary>
        /// Lays the table out column-major as result[column, row]. A table of 2 columns and 3 rows
        /// gives object[2,3], and row 0's second column lands in result[1,0]. A null or empty table
        /// gives the same 1x1 empty-string placeholder.
        /// </summary>
        private object[,] FillArray(DataTable dt)
        {
            object[,] result = null;

            if ((dt != null) && dt.Rows.Count > 0)
            {
                result = new object[dt.Columns.Count, dt.Rows.Count];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Database nulls become empty strings, so no DBNull reaches the caller.
                        if (dt.Rows[i].IsNull(j))
                        {
                            result[j, i] = "";
                        }
                        else
                        {
                            result[j, i] = dt.Rows[i][j];
                        }
                    }
                }
            }
            else
            {
                result = new object[1, 1];
                result[0, 0] = "";

            }
            return result;
        }


        public void RegisterCommServer(string scConnect, string scJobSvrName, string scCommSvrName, int lCommTypeID, string userlist)
        {
            TransServer trans = new TransServer();

            // The array order (job server, comm server, comm type, user list) is what SetupAdd
            // receives; UnregisterCommServer deletes by the first two of these values.
            trans.SetupAdd(scConnect, SetupType.SetupType_CommServers, new object[] { scJobSvrName, scCommSvrName, lCommTypeID, userlist });
        }

        public void UnregisterCommServer(string scConnect, string scJobSvrName, string scCommSvrName)
        {
            TransServer trans = new TransServer();

            trans.SetupDelete(scConnect, SetupType.SetupType_CommServers, new object[] { scJobSvrName, scCommSvrName });
        }

        public void RegisterJobServer(string scConnect, string scJobSvrName, string scJobSvrIP, string scDescription)
        {
            TransServer trans = new TransServer();

            trans.SetupAdd(scConnect, SetupType.SetupType_JobServers, new object[] { scJobSvrName, scJobSvrIP, scDescription });
        }

        public void UnregisterJobServer(string scConnect, string scJobSvrName, int lType)
        {
            TransServer trans = new TransServer();

            // Deletion identifies the job server by name plus lType, not by the IP and description
            // used at registration.
            trans.SetupDelete(scConnect, SetupType.SetupType_JobServers, new object[] { scJobSvrName, lType });
        }

        public void GetScheduledJobs(string scConnect, string scJobSvrName, string scJobOwner, int lCommTypeID, ref DataSet sJobs)
        {
            TransServer trans = new TransServer();
            object[] pvData;
            pvData = new object[] { scJobSvrName, scJobOwner, lCommTypeID };

            // sJobs is replaced outright by the returned DataSet; the filter holds server name,
            // owner and comm type, in that order.
            sJobs = trans.GetScheduledJobs(scConnect, pvData);

        }

    }
}
