/*
 * Configures the Nancy host to serve static files from the PDF space, temp space and Area folders,
 * and GetRootPath reports TBContext's ROOT_PATH as the root. The "generic" folder is served from
 * disk only when neither web-net mode flag is set. In the other case, Index serves it from
 * embedded resources instead.
 */
using TorveRex.Bizlogic.global;
using TorveRex.Bizlogic.Profile;

using Nancy;
using Nancy.Conventions;

namespace TorveRex.Bizlogic.Common {
    public  class CustomBootstrapper : DefaultNancyBootstrapper, IRootPathProvider {
        protected override void ConfigureConventions(NancyConventions nancyConventions) {
            base.ConfigureConventions(nancyConventions);
            if (!BasicDB.Instance.OrgIWebNetMode && !BasicDB.Instance.BZT_IWebNetMode) {
                nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory("generic"));

            }
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory(TBContext.Instance.PDF_SPACE));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory(TBContext.Instance.TEMP_SPACE));
            nancyConventions.StaticContentsConventions.Add(StaticContentConventionBuilder.AddDirectory(TBContext.Instance.Area));
        }

        public string GetRootPath() {
            return TBContext.Instance.ROOT_PATH;
        }
    }
}
