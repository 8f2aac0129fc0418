/*
 * Singleton INet that runs HTTP requests as NetJob objects and polls them from Core's update
 * event. Each Make call registers its job before starting it and returns the job as an opaque
 * handle for StopHttpRequest. Cookies from responses are stored per host through SetCookies and
 * sent with later POSTs to that host; GET requests send none. On Core's stop every pending job is
 * aborted and dropped.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityDI;

namespace Discord
{
    [InjectableObject(BaseType = typeof(INet), Scope = InjectableScope.Singleton)]
    public class Net : INet, IDependent
    {
        [Dependency]
        protected Core core;

        private List<NetJob> _netJobs = new List<NetJob>();
        private System.Collections.Hashtable _cookies = new System.Collections.Hashtable();

        public void OnInjected()
        {
            core.onUpdate += Update;
            core.onStop += Stop;
        }

        public object MakeHttpGetRequest(string url, Action<HttpStatusCode, string> resultHandler)
        {
            NetJob netJob = new NetJob(resultHandler, this);
            this._netJobs.Add(netJob);

            netJob.MakeGETRequest(url);

            return netJob;
        }

        public object MakeHttpPostRequest(
            string url,
            string postData,
            Action<HttpStatusCode, string> resultHandler)
        {
            NetJob netJob = new NetJob(resultHandler, this);
            this._netJobs.Add(netJob);

            netJob.MakePOSTRequest(url, this.GetCookies(new Uri(url).Host), postData);
            return netJob;
        }

        public bool StopHttpRequest(object handler)
        {
            // Returns false for a handle that is not a tracked NetJob, such as a job already
            // finished and removed.
            NetJob job = this._netJobs.Find(x => x == (handler as NetJob));
            if( job != null)
            {
                job.Abort();
                this._netJobs.Remove(job);

                return true;
            }

            return false;
        }

        public void SetCookies(string host, string cookies)
        {
            _cookies[host] = cookies;
        }

        private void Update()
        {
            // Finished jobs are collected and removed after the loop, because a List cannot change
            // while it is enumerated.
            var toRemove = new List<NetJob>();
            foreach(NetJob job in this._netJobs)
            {
                if( job.Update() )
                {
                    toRemove.Add(job);
                }
            }

            foreach(NetJob job in toRemove)
            {
                this._netJobs.Remove(job);
            }
        }

        private string GetCookies(string host)
        {
            // Hashtable returns null for an unknown host, which NetJob treats as no cookies.
            return (string)_cookies[host];
        }

        private void Stop()
        {
            foreach(NetJob job in this._netJobs)
            {
                job.Abort();
            }

            this._netJobs.Clear();
        }
    }

}
