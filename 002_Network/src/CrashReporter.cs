/*
 * Queues error and crash reports and uploads them one at a time as HTTP form posts to a report
 * URL. The Report overloads and CheckCrashReport add entries to a static queue. Update starts a
 * coroutine for the oldest entry only when no upload is in flight, and the coroutine clears that
 * flag once its request has completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Common;

public class CrashReporter
{
    protected class ReportData
    {
        public DateTime m_time;
        public string m_trace = string.Empty;
        public string m_type = "Unknown";
        public System.Object m_param;

        public ReportData() { }

        public ReportData(DateTime time, string trace, string type, System.Object param) {
            m_time = time;
            m_trace = trace;
            m_type = type;
            m_param = param;
        }
    }

    /// <summary>
    /// First-in, first-out queue shared by all callers, since every member is static.
    /// </summary>
    private static List<ReportData> s_reports = new List<ReportData>();

    /// <summary>
    /// Set by Update and cleared by the coroutine after its request completes. It keeps at most one
    /// upload running at a time.
    /// </summary>
    private static bool s_isUploading = false;

    public static void Report(LogType logType, string stackTrace) {
        s_reports.Add(new ReportData(System.DateTime.Now, stackTrace, logType.ToString(), null));
    }

    /// <summary>
    /// version_ex is kept in m_param. When it is non-null, the upload adds a
    /// "version_ex--&gt;account" line to the body and appends "_type" to the version field.
    /// </summary>
    public static void Report(string type, string report, string version_ex) {
        s_reports.Add(new ReportData(System.DateTime.Now, report, type, version_ex));
    }

    public static void AsyncCrash() {
        CheckCrashReport();
    }
    
    /// <summary>
    /// Copies every stored engine crash report into the queue, then removes them so a later call
    /// does not queue them twice. The recorded time is the time of this call, not the time of the
    /// crash.
    /// </summary>
    protected static void CheckCrashReport() {
        var reports = CrashReport.reports;
        for (int i = 0; i < reports.Length; i++) {
            s_reports.Add(new ReportData(System.DateTime.Now, reports[i].text, "Crash", null));
        }
        CrashReport.RemoveAll();
    }

    /// <summary>
    /// The body is the app version, the platform and then the trace, each on its own line, with the
    /// param line inserted before the trace when there is one. For example, version "1.2" with type
    /// "Error" and a param gives the version field "1.2_Error".
    /// </summary>
    protected static IEnumerator CoroSendToServer(ReportData rp)
    {
        string fileName = rp.m_type;
        string account = PlatformHelper.SoftID.id;

        string trace = PlatformHelper.AppVersion.version + "\n" + Application.platform;
        if (rp.m_param == null) {
            trace += "\n" + rp.m_trace;
        } else {
            string info = rp.m_param + "-->" + account;
            trace = trace + "\n" + info + "\n" + rp.m_trace;
        }
        var data = Encoding.UTF8.GetBytes(trace);

        WWWForm form = new WWWForm();
        form.AddBinaryData("stack", data, fileName, "text/plain");
        form.AddField("type", rp.m_type);
        form.AddField("user", account);
        form.AddField("time", System.DateTime.Now.ToString("yyyyMMddHHmmssfff") );
        form.AddField("mem_free", MemoryInfoPlugin.GetFreeMemoryString());
        form.AddField("mem_used", MemoryInfoPlugin.GetAppUsedMemoryString());
        form.AddField("version", PlatformHelper.AppVersion.version + (rp.m_param != null ? "_" + rp.m_type : string.Empty));

        using (WWW w = new WWW(Singleton<LocalVersion>.Instance.reportURL, form))
        {
            // The flag is cleared after the request finishes, whatever its outcome, so a failed
            // upload is dropped rather than retried.
            yield return w;
            s_isUploading = false;
        }
    }

    public static void Update(float dt) {
        if (!s_isUploading && s_reports.Count > 0) {
            s_isUploading = true;
            // The report is removed from the queue before it is sent, so it is not requeued if the
            // upload fails.
            ReportData pair = s_reports[0];
            s_reports.RemoveAt(0);

            if (pair != null){
                Common.Root.coro.StartCoroutine(CoroSendToServer(pair));
            }
            pair = null;
        }
    }
}
