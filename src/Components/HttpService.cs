/*
 * Runs a small HTTP server on HttpListener that sends each request to a Process delegate picked by
 * HTTP method and exact URL path. Handlers are registered with GET and POST before Start. Start
 * adds the prefix, starts listening, and then loops forever, giving each accepted context to a
 * thread pool worker that runs ProcessHandler. Workers only read the shared route tables.
 * ProcessHandler answers 404 for an unknown route and 500 when a handler throws, and in every case
 * it closes the response itself.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace AccessExport.Components
{
    /// <summary>
    /// Gets the whole context and writes its own status and body to the response.
    /// </summary>
    public delegate void Process(HttpListenerContext context);
    class HttpService
    {
        readonly private string addr;
        readonly private HttpListener listener;
        /// <summary>
        /// The outer key is the HTTP method string of the request and the inner key is the absolute
        /// path; both use the default case-sensitive comparer.
        /// </summary>
        readonly private Dictionary<String, Dictionary<String, Process>> processList;

        public HttpService(String ip ,String port)
        {
            this.addr = "http://" + ip + ":" + port + "/";
            this.listener = new HttpListener
            {
                AuthenticationSchemes = AuthenticationSchemes.Anonymous
            };
            this.processList = new Dictionary<string, Dictionary<string, Process>>
            {
                { "GET", new Dictionary<string, Process>() },
                { "POST", new Dictionary<string, Process>() },
                { "OPTION", new Dictionary<string, Process>() },
                { "PUT", new Dictionary<string, Process>() },
                { "DELETE", new Dictionary<string, Process>() }
            };
        }

        /// <summary>
        /// Never returns. GetContext blocks until the next request arrives, and any exception from
        /// the listener leaves this loop.
        /// </summary>
        public void Start()
        {
            this.listener.Prefixes.Add(this.addr);
            this.listener.Start();
            // These thread pool limits apply to the whole process, not just to this server.
            System.Threading.ThreadPool.SetMaxThreads(1000, 1000);
            System.Threading.ThreadPool.SetMinThreads(10, 10);
            while (true)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ProcessHandler),listener.GetContext());
            }

        }

        private void ProcessHandler(Object o)
        {
            var context = o as HttpListenerContext;
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            response.Headers.Set("Server", "Bellelin WEB Serivce 1.0");
            // 获取路径部分
            string path = request.Url.AbsolutePath;
            Console.WriteLine(path);
            // 找到方法并处理
            if (!this.processList.ContainsKey(request.HttpMethod) || !this.processList[request.HttpMethod].ContainsKey(path))
            {
                response.StatusCode = 404;
                byte[] myArray = System.Text.Encoding.UTF8.GetBytes("not found 404");
                response.OutputStream.Write(myArray, 0, myArray.Length);
            }
            else
            {
                // Handlers write the response but need not close it; it is closed once they
                // return. A handler that throws gets a 500 instead of ending the process.
                try
                {
                    this.processList[request.HttpMethod][path](context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    response.StatusCode = 500;
                }
            }
            Console.WriteLine(String.Format("{0}:{1}", request.HttpMethod, request.Url));
            // Reached on every path, so 404, 500 and handled requests all end with the response
            // closed.
            response.OutputStream.Close();
            response.Close();
        }

        /// <summary>
        /// Registering the same path again replaces the handler already there.
        /// </summary>
        public void GET(string path,Process func)
        {
            this.processList["GET"][path] = func;
        }

        public void POST(string path,Process func)
        {
            this.processList["POST"][path] = func;
        }
    }
}
