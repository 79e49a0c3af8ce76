using System;
using System.Drawing;
using System.Text;
using Newtonsoft.Json;

namespace Launcher
{
    /// <summary>
    /// The first form: shows the splash image while its monitor worker fetches the server list,
    /// and closes itself when the worker ends.
    /// </summary>
    internal sealed class SplashForm : BlendBackgroundForm
    {
        /// <summary>
        /// Touches no type from a bundled library, because the assembly resolver is registered only
        /// after the splash is built.
        /// </summary>
        internal SplashForm()
        {
            Bitmap image = Resources.frame_real;
            this.ClientSize = image.Size;
            this.BackgroundBitmap = image;
            this.Load += new EventHandler(this.SplashForm_Load);
        }

        private void SplashForm_Load(object sender, EventArgs e)
        {
            this.RefreshBackground();
            this.SetMonitorEnabled(true);
            this.StartMonitor(this.FetchServerList, null, this.CloseSplash);
        }

        /// <summary>
        /// Runs on the worker thread. The list is stored only when it is valid.
        /// </summary>
        private void FetchServerList(WindowWorker worker)
        {
            FetchResult result = new HttpSession().Fetch(AppConstants.ServerUrl, null, true, null);
            ServerListInfo listInfo = JsonConvert.DeserializeObject<ServerListInfo>(Encoding.UTF8.GetString(result.GetResponseBytes()));
            if (listInfo != null && listInfo.IsValid())
            {
                AppServices.GetInstance().ListInfo = listInfo;
            }
        }

        private void CloseSplash()
        {
            LauncherContext.GetInstance().CloseForm(this);
        }
    }
}
