/*
 * Holds the api-client settings as plain get/set pairs: a dev flag and a list of Client entries.
 * Each Client describes one remote service with its base URL, credentials, ePaaS settings, payload
 * defaults and named sub-service URL prefixes. HttpUtil4Api.getApiClientProperties fills an
 * instance from resources/api-client.xml, and HttpUtil4Api's static constructor then indexes the
 * clients by service name and their prefixes by sub-service name. Nothing here validates values;
 * checks happen where the values are used.
 */
using System;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.ztb.api.client.config
{
    public class ApiClientProperties
    {
        /// <summary>
        /// Null until setClients is called. List order matters, because a request that gives no
        /// service name uses the first entry.
        /// </summary>
        private List<Client> clients;
        /// <summary>
        /// The XML loader in HttpUtil4Api never sets this, so for that loader it keeps the default
        /// false.
        /// </summary>
        private bool dev;

        public bool isDev()
        {
            return dev;
        }

        public void setDev(bool dev)
        {
            this.dev = dev;
        }

        public List<Client> getClients()
        {
            return clients;
        }

        public void setClients(List<Client> clients)
        {
            this.clients = clients;
        }

        /// <summary>
        /// One remote service as read from a single client element of the configuration file.
        /// </summary>
        public class Client
        {
            /// <summary>
            /// Base URL. Trailing slashes are trimmed before the sub-service prefix and API path
            /// are appended.
            /// </summary>
            private String serviceUrl;
            /// <summary>
            /// Key into HttpUtil4Api's client map and prefix cache. Dictionary.Add rejects repeats,
            /// so it must be unique across clients.
            /// </summary>
            private String serviceName;

            /// <summary>
            /// Must be non-empty for every request. It is also registered with its secret in
            /// TokenUtils' map, where a repeated id aborts initialization.
            /// </summary>
            private String clientId;

            private String clientSecret;

            private String epaasClientId;

            private String epaasClientSecret;

            /// <summary>
            /// A non-empty value makes each request fetch an ePaaS token and send it as
            /// Authorization. It then requires epaasClientId and epaasClientSecret to be non-empty
            /// as well.
            /// </summary>
            private String epaasUrl;

            /// <summary>
            /// platformcode, systemtype and the name fields from appname to buname are copied into
            /// each request payload under the same lowercase keys, but only when the caller leaves
            /// a key out. The platformcode element is required; the others become empty strings
            /// when missing.
            /// </summary>
            private String platformcode;
            private String systemtype;

            private String epaasClientIv;

            /// <summary>
            /// Stays null unless set. The XML loader always sets a list, possibly empty.
            /// </summary>
            private List<SubService> subServices = null;

            private String appname;
            private String projectname;
            private String productname;
            private String areaname;
            private String buname;

            public List<SubService> getSubServices()
            {
                return subServices;
            }

            public void setSubServices(List<SubService> subServices)
            {
                this.subServices = subServices;
            }

            public String getServiceUrl()
            {
                return serviceUrl;
            }

            public void setServiceUrl(String serviceUrl)
            {
                this.serviceUrl = serviceUrl;
            }

            public String getServiceName()
            {
                return serviceName;
            }

            public void setServiceName(String serviceName)
            {
                this.serviceName = serviceName;
            }

            public String getClientId()
            {
                return clientId;
            }

            public void setClientId(String clientId)
            {
                this.clientId = clientId;
            }

            public String getClientSecret()
            {
                return clientSecret;
            }

            public void setClientSecret(String clientSecret)
            {
                this.clientSecret = clientSecret;
            }

            public String getEpaasClientId()
            {
                return epaasClientId;
            }

            public void setEpaasClientId(String epaasClientId)
            {
                this.epaasClientId = epaasClientId;
            }

            public String getEpaasClientSecret()
            {
                return epaasClientSecret;
            }

            public void setEpaasClientSecret(String epaasClientSecret)
            {
                this.epaasClientSecret = epaasClientSecret;
            }

            public String getEpaasUrl()
            {
                return epaasUrl;
            }

            public void setEpaasUrl(String epaasUrl)
            {
                this.epaasUrl = epaasUrl;
            }

            public String getPlatformcode()
            {
                return platformcode;
            }

            public void setPlatformcode(String platformcode)
            {
                this.platformcode = platformcode;
            }

            public String getSystemtype()
            {
                return systemtype;
            }

            public void setSystemtype(String systemtype)
            {
                this.systemtype = systemtype;
            }

            public String getEpaasClientIv()
            {
                return epaasClientIv;
            }

            public void setEpaasClientIv(String epaasClientIv)
            {
                this.epaasClientIv = epaasClientIv;
            }

            public String getAppname()
            {
                return appname;
            }

            public void setAppname(String appname)
            {
                this.appname = appname;
            }

            public String getProjectname()
            {
                return projectname;
            }

            public void setProjectname(String projectname)
            {
                this.projectname = projectname;
            }

            public String getProductname()
            {
                return productname;
            }

            public void setProductname(String productname)
            {
                this.productname = productname;
            }

            public String getAreaname()
            {
                return areaname;
            }

            public void setAreaname(String areaname)
            {
                this.areaname = areaname;
            }

            public String getBuname()
            {
                return buname;
            }

            public void setBuname(String buname)
            {
                this.buname = buname;
            }


            /// <summary>
            /// One named URL prefix within a service. For example, a prefix of /afficheservice/
            /// puts that segment between the service URL and the API path.
            /// </summary>
            public class SubService
            {
                private String name;

                /// <summary>
                /// Must start with '/', because the service URL loses its trailing slash before
                /// this is appended. A trailing slash is normalised, so '/x' and '/x/' act alike.
                /// </summary>
                private String urlPrefix;

                public String getName()
                {
                    return name;
                }

                public void setName(String name)
                {
                    this.name = name;
                }

                public String getUrlPrefix()
                {
                    return urlPrefix;
                }

                public void setUrlPrefix(String urlPrefix)
                {
                    this.urlPrefix = urlPrefix;
                }

            }
        }
    }
}
