/*
 * Holds three helpers for the launcher's windows. The first is a modal message dialog whose static
 * ShowMessage builds, shows and disposes the form, and turns the result set by the button that
 * closed it into a bool. The second is a worker that runs a delegate on its own thread while a
 * thread-pool monitor polls that thread and fires end-of-run callbacks. The third is a runner that
 * calls a delegate over a series of values on a pool thread, pausing after each call. WindowWorker
 * sets the window's monitor state before its thread starts and again in the thread's finally, and
 * Dispose can abort the thread from any thread by marshalling onto the window. StepRunner shares
 * one lock and a finished flag between its pool-thread loop and Lock, which callers use to block
 * until the loop is done.
 */
namespace Launcher {

    /// <summary>
    /// メッセージダイアログのクラス
    /// </summary>
    internal sealed class MessageDialog : BlendBackgroundForm {
        #region Field

        /// <summary>
        /// クローズボタン
        /// </summary>
        private QuavaVel.CommonUI.Controls.BlendButton closeButton;

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        private QuavaVel.CommonUI.Controls.BlendButton cancelButton;

        /// <summary>
        /// OKボタン
        /// </summary>
        private QuavaVel.CommonUI.Controls.BlendButton okButton;

        /// <summary>
        /// メッセージラベル
        /// </summary>
        private QuavaVel.CommonUI.Controls.BlendLabel messageLabel;

        #endregion Field

        #region Constructor

        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="info">付加情報</param>
        internal MessageDialog(string message, string info) {
            // InitializeComponent has to come first: it creates messageLabel, so setting
            // LabelMessage before it would hit a null field, and it also gives the label a
            // resource string that the caller's message then replaces.
            InitializeComponent();
            // アイコンを設定
            Icon = AppConstants.AppIcon;
            // メッセージを設定
            messageLabel.LabelMessage = message;
        }

        #endregion Constructor

        #region Static Method

        /// <summary>
        /// 確認ダイアログの表示
        /// </summary>
        /// <param name="owner">オーナー</param>
        /// <param name="message">メッセージ</param>
        /// <param name="info">付加情報</param>
        /// <returns>評価結果</returns>
        internal static bool ShowMessage(System.Windows.Forms.IWin32Window owner, string message, string info) {
            // ダイアログを作成
            MessageDialog dialog = new MessageDialog(message, info);
            // The dialog is disposed in the finally whether ShowDialog returns or throws, because
            // a form shown modally is only hidden, not disposed, when it closes.
            try {
                // 表示位置を設定
                dialog.StartPosition = (System.Windows.Forms.FormStartPosition)IntConstants.Constant(3844);
                // ShowDialog blocks until a click handler sets DialogResult and closes the form.
                // The result is cast to int and compared with a stored constant, so the method
                // returns true only for the result that constant matches.
                return (int)dialog.ShowDialog(owner) == IntConstants.Constant(3848);
            } finally {
                if (dialog != null) {
                    dialog.Dispose();
                }
            }
        }

        /// <summary>
        /// 確認ダイアログの表示
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="info">付加情報</param>
        /// <returns>評価結果</returns>
        internal static bool ShowMessage(string message, string info) {
            // ダイアログを作成
            MessageDialog dialog = new MessageDialog(message, info);
            try {
                // 表示位置を設定
                dialog.StartPosition = (System.Windows.Forms.FormStartPosition)IntConstants.Constant(3852);
                // Same comparison as the overload with an owner, except that ShowDialog is called
                // without one and the position and result constants are read from their own
                // entries.
                return (int)dialog.ShowDialog() == IntConstants.Constant(3856);
            } finally {
                if (dialog != null) {
                    dialog.Dispose();
                }
            }
        }

        /// <summary>
        /// コンポーネントの初期化
        /// </summary>
        private void InitializeComponent() {
            // リソースをロード
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog));
            // コントロールをインスタンス化
            this.closeButton = new QuavaVel.CommonUI.Controls.BlendButton();
            this.okButton = new QuavaVel.CommonUI.Controls.BlendButton();
            this.cancelButton = new QuavaVel.CommonUI.Controls.BlendButton();
            this.messageLabel = new QuavaVel.CommonUI.Controls.BlendLabel();
            // フォームのレイアウトを一時停止
            this.SuspendLayout();

            // closeButton
            // 
            this.closeButton.BackColor = System.Drawing.Color.Transparent;
            this.closeButton.BackgroundImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(20716))));
            this.closeButton.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)IntConstants.Constant(3860);
            this.closeButton.BaseImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(20767))));
            this.closeButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.closeButton.HoverImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(20806))));
            this.closeButton.Location = new System.Drawing.Point(IntConstants.Constant(3864), IntConstants.Constant(3868));
            this.closeButton.MovableTitleBar = IntConstants.Constant(3872) != 0;
            this.closeButton.Name = StringTable.Get(17662);
            this.closeButton.Size = new System.Drawing.Size(IntConstants.Constant(3876), IntConstants.Constant(3880));
            this.closeButton.TabIndex = IntConstants.Constant(3884);
            this.closeButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseClick);
            // 
            // okButton
            // 
            this.okButton.BackColor = System.Drawing.Color.Transparent;
            this.okButton.BackgroundImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(21417))));
            this.okButton.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)IntConstants.Constant(3888);
            this.okButton.BaseImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(21464))));
            this.okButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.okButton.HoverImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(21499))));
            this.okButton.Location = new System.Drawing.Point(IntConstants.Constant(3892), IntConstants.Constant(3896));
            this.okButton.MovableTitleBar = IntConstants.Constant(3900) != 0;
            this.okButton.Name = StringTable.Get(21536);
            this.okButton.Size = new System.Drawing.Size(IntConstants.Constant(3904), IntConstants.Constant(3908));
            this.okButton.TabIndex = IntConstants.Constant(3912);
            this.okButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OkButton_MouseClick);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.BackgroundImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(21551))));
            this.cancelButton.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)IntConstants.Constant(3916);
            this.cancelButton.BaseImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(21596))));
            this.cancelButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cancelButton.HoverImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(21629))));
            this.cancelButton.Location = new System.Drawing.Point(IntConstants.Constant(3920), IntConstants.Constant(3924));
            this.cancelButton.MovableTitleBar = IntConstants.Constant(3928) != 0;
            this.cancelButton.Name = StringTable.Get(21664);
            this.cancelButton.Size = new System.Drawing.Size(IntConstants.Constant(3932), IntConstants.Constant(3936));
            this.cancelButton.TabIndex = IntConstants.Constant(3940);
            this.cancelButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CancelButton_MouseClick);
            // 
            // messageLabel
            // 
            this.messageLabel.BackColor = System.Drawing.Color.Transparent;
            this.messageLabel.BackgroundImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(17503))));
            this.messageLabel.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)IntConstants.Constant(3944);
            this.messageLabel.BaseImage = null;
            this.messageLabel.HorzAlignment = (System.Drawing.StringAlignment)IntConstants.Constant(3948);
            this.messageLabel.HoverImage = null;
            this.messageLabel.LabelColor = System.Drawing.Color.White;
            this.messageLabel.LabelFont = new System.Drawing.Font(StringTable.Get(17558), IntConstants.GetSingle(3952), ((System.Drawing.FontStyle)((IntConstants.Constant(3956)))), ((System.Drawing.GraphicsUnit)(IntConstants.Constant(3960))), ((byte)(IntConstants.Constant(3964))));
            this.messageLabel.LabelMessage = StringTable.Get(21379);
            this.messageLabel.Location = new System.Drawing.Point(IntConstants.Constant(3968), IntConstants.Constant(3972));
            this.messageLabel.MovableTitleBar = IntConstants.Constant(3976) != 0;
            this.messageLabel.Name = StringTable.Get(17624);
            this.messageLabel.Size = new System.Drawing.Size(IntConstants.Constant(3980), IntConstants.Constant(3984));
            this.messageLabel.TabIndex = IntConstants.Constant(3988);
            this.messageLabel.VertAlignment = (System.Drawing.StringAlignment)IntConstants.Constant(3992);
            // 
            // MessageDialog
            // 
            this.AutoScaleMode = (System.Windows.Forms.AutoScaleMode)IntConstants.Constant(3996);
            this.BackgroundImage = ((System.Drawing.Image) (resources.GetObject(StringTable.Get(15937))));
            this.BackgroundBitmap = (System.Drawing.Image)resources.GetObject(StringTable.Get(15980));
            this.ClientSize = new System.Drawing.Size(IntConstants.Constant(4000), IntConstants.Constant(4004));
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.messageLabel);
            this.Name = StringTable.Get(21677);
            this.Text = StringTable.Get(20905);
            this.Load += new System.EventHandler(this.MessageDialog_Load);
            // フォームのレイアウトを再開
            this.ResumeLayout(IntConstants.Constant(4008) != 0);
        }

        #endregion Static Method

        #region Method

        /// <summary>
        /// フォームロード
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void MessageDialog_Load(object sender, System.EventArgs e) {
            // TopMostを設定
            this.TopMost = IntConstants.Constant(4012) != 0;
            // 背景を更新
            RefreshBackground();
            // フォーカスをOKボタンに設定
            this.InvokeGotFocus(this.okButton, e);
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void OkButton_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            // 対象ボタン以外は無視
            if (e.Button != ((System.Windows.Forms.MouseButtons)(IntConstants.Constant(4016)))) return;

            // ダイアログを閉じる
            this.DialogResult = (System.Windows.Forms.DialogResult)IntConstants.Constant(4020);
            // The DialogResult set just before Close is what ShowDialog hands back to ShowMessage.
            // Clicks with any other mouse button return earlier and leave the dialog open.
            this.Close();
        }

        /// <summary>
        /// CNCLボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void CancelButton_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            // 対象ボタン以外は無視
            if (e.Button != ((System.Windows.Forms.MouseButtons)(IntConstants.Constant(4024)))) return;

            // ダイアログを閉じる
            this.DialogResult = (System.Windows.Forms.DialogResult)IntConstants.Constant(4028);
            // Same pattern as the OK handler, but with its own result constant, which ShowMessage
            // compares against its expected value.
            this.Close();
        }

        /// <summary>
        /// クローズボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void CloseButton_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            // 対象ボタン以外は無視
            if (e.Button != ((System.Windows.Forms.MouseButtons)(IntConstants.Constant(4032)))) return;

            // ダイアログを閉じる
            this.DialogResult = (System.Windows.Forms.DialogResult)IntConstants.Constant(4036);
            // The close button also ends the modal loop through DialogResult and Close, with its
            // own constant as the result.
            this.Close();
        }

        #endregion Method
    }

    /// <summary>
    /// 概要: 別スレッド処理用のクラス
    /// </summary>
    internal sealed class WindowWorker : System.IDisposable {
        #region Field

        /// <summary>
        /// モニタークロック（ミリ秒）
        /// </summary>
        private int monitorClockMillis;

        /// <summary>
        /// 子スレッド終了後アクション
        /// </summary>
        private System.Collections.Generic.List<System.Action> workerEndedActions;

        /// <summary>
        /// プロパティ: 親画面
        /// </summary>
        private BlendBackgroundForm window;

        /// <summary>
        /// プロパティ: ウィンドウハンドル
        /// </summary>
        private System.IntPtr handle;

        /// <summary>
        /// プロパティ: 子スレッドへの引数
        /// </summary>
        private object[] parameters;

        /// <summary>
        /// プロパティ: 破棄済み
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// 別スレッド処理
        /// </summary>
        private System.Action<WindowWorker> workerAction;

        /// <summary>
        /// 別スレッド
        /// </summary>
        private System.Threading.Thread workerThread;

        #endregion Field

        #region Constructors

        /// <summary>
        /// Reading Window.Handle here creates the form's native handle on the constructing thread
        /// if it does not exist yet, and it throws if window is null. The value is kept in Handle
        /// for the delegate, which receives this worker.
        /// </summary>
        internal WindowWorker(BlendBackgroundForm window, System.Action<WindowWorker> workerAction, object[] parameters) {
            Window = window;
            Handle = Window.Handle;
            this.workerAction = workerAction;
            Parameters = parameters;
            IsDisposed = IntConstants.Constant(4072) != 0;
            // Each worker gets a fresh, empty list. Callers add to it directly, and MonitorWorker
            // runs every entry in order after a run ends.
            WorkerEndedActions = new System.Collections.Generic.List<System.Action>();
            // This is the poll interval for MonitorWorker's sleep. It can be changed through the
            // setter, and each sleep reads the current value.
            MonitorClockMillis = IntConstants.Constant(4076);
        }

        #endregion Constructors

        #region Property

        /// <summary>
        /// プロパティ: モニタークロック（ミリ秒）
        /// </summary>
        internal int MonitorClockMillis {
            get { return this.monitorClockMillis; }
            set { this.monitorClockMillis = value; }
        }

        /// <summary>
        /// プロパティ: 子スレッド終了後アクション
        /// </summary>
        internal System.Collections.Generic.List<System.Action> WorkerEndedActions {
            // The getter returns the live list rather than a copy, so actions added after Start
            // are still seen when the monitor's finally iterates it.
            get { return this.workerEndedActions; }
            private set { this.workerEndedActions = value; }
        }

        /// <summary>
        /// プロパティ: 親画面
        /// </summary>
        internal BlendBackgroundForm Window {
            get { return this.window; }
            private set { this.window = value; }
        }

        /// <summary>
        /// プロパティ: ウィンドウハンドル
        /// </summary>
        internal System.IntPtr Handle {
            get { return this.handle; }
            private set { this.handle = value; }
        }

        /// <summary>
        /// プロパティ: 子スレッドへの引数
        /// </summary>
        internal object[] Parameters {
            // This is the same array that was passed to the constructor. The worker delegate reads
            // it through the worker instance it is given.
            get { return this.parameters; }
            private set { this.parameters = value; }
        }

        /// <summary>
        /// プロパティ: 破棄済み
        /// </summary>
        internal bool IsDisposed {
            // Dispose sets this flag. RunWorker and MonitorWorker read it from other threads to
            // decide whether to stop polling, and whether a thread that is no longer current may
            // still reset the window or fire the ended actions.
            get { return this.isDisposed; }
            private set { this.isDisposed = value; }
        }

        #endregion Property

        #region Method

        /// <summary>
        /// スレッド開始
        /// </summary>
        internal void Start() {
            // スレッド開始前
            if (this.workerThread != null) {
                // Start may be called again. A previous thread in any state other than Stopped,
                // including Unstarted, is aborted before the new one begins. The field is cleared
                // first, so the aborted thread and its monitor no longer count as the current run.
                if (this.workerThread.ThreadState != System.Threading.ThreadState.Stopped) {
                    System.Threading.Thread previousThread = this.workerThread;
                    this.workerThread = null;
                    // スレッドが生存中は中止する
                    previousThread.Abort();
                }
            }

            // ビジー状態にする
            this.Window.SetMonitorEnabled(IntConstants.Constant(4044) != 0);

            // 別スレッドで処理を実行
            this.workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.RunWorker));
            // The thread is started before the monitor is queued with it, and the monitor watches
            // that thread.
            this.workerThread.Start();

            // 別スレッドで監視を開始
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.MonitorWorker), this.workerThread);
        }

        /// <summary>
        /// 子スレッド実行
        /// </summary>
        /// <param name="state"></param>
        private void RunWorker(object state) {
            // workerAction receives this worker and reaches Window, Handle and Parameters through
            // it. It runs on the dedicated thread, not on the window's thread.
            try {
                // 子スレッドで実行する処理
                this.workerAction(this);
            } catch (System.Threading.ThreadAbortException) {
                // 何も行わない（スレッドの中止はエラーではない）
            } catch (System.Exception ex) {
                // ログに出力
                Logger.GetInstance().LogMessage(StringTable.Get(21714));
                // Any exception other than an abort is logged and swallowed, so the thread still
                // ends and the monitor sees it stop.
                Logger.GetInstance().LogException(ex);
            } finally {
                // 子スレッドが終了する前
                // ビジー状態を解除する
                if (!this.Window.IsClosing()) {
                    // The busy state is reset only on a window that is neither closing nor
                    // disposed, since calling into a disposed form throws ObjectDisposedException,
                    // and not by a thread that a new Start has replaced.
                    bool current = this.workerThread == System.Threading.Thread.CurrentThread || this.IsDisposed;
                    // Dispose sets workerThread to null, so the equality fails for the thread it
                    // aborted. The IsDisposed check is what still lets that thread reset the
                    // window.
                    if (current && this.Window.Disposing == false && this.Window.IsDisposed == false) {
                        this.Window.SetMonitorEnabled(IntConstants.Constant(4048) != 0);
                    }
                }
            }
        }

        /// <summary>
        /// 子スレッド監視
        /// </summary>
        /// <param name="state"></param>
        private void MonitorWorker(object state) {
            // state is the thread that Start queued with this callback. Keeping it in a local lets
            // the finally tell whether a later Start has since replaced workerThread.
            System.Threading.Thread thread = (System.Threading.Thread)state;
            try {
                // Polling stops when the worker reaches the configured thread state or when
                // Dispose sets IsDisposed. Either way the finally runs the ended actions, so
                // listeners also fire after Dispose aborts the worker; a monitor whose thread a
                // new Start has replaced leaves them to the new run's monitor.
                while (this.IsDisposed == false) {
                    // Each pass compares the thread's state with one stored state value and sleeps
                    // MonitorClockMillis when they differ, so the end of a run is noticed up to
                    // one interval late. Exceptions from this loop are swallowed by the catch
                    // below.
                    if (thread.ThreadState != (System.Threading.ThreadState)IntConstants.Constant(4056)) {
                        // クロック待機
                        System.Threading.Thread.Sleep(this.MonitorClockMillis);
                        continue;
                    }
                    // スレッド停止時に抜ける
                    break;
                }
            } catch (System.Exception) {
                // 何も行わない
            } finally {
                // 子スレッドが終了した後
                // 子スレッド終了後メソッドを呼び出す
                if (this.workerThread == thread || this.IsDisposed) {
                    // The ended actions run on this thread-pool thread, not on the window's
                    // thread, so an action that touches the form has to marshal the call itself.
                    foreach (System.Action s in this.WorkerEndedActions) {
                        s.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// オブジェクトの破棄
        /// </summary>
        public void Dispose() {
            // 呼出元が別スレッドの場合は別スレッドで処理を実行する
            if (Window.InvokeRequired) {
                // Invoke is synchronous: the calling thread waits while Dispose runs again on the
                // window's thread, where InvokeRequired is false, and then returns.
                Window.Invoke(new System.Action(Dispose));
                return;
            }
            // 破棄済み
            IsDisposed = IntConstants.Constant(4060) != 0;
            // IsDisposed is set before the abort, so the aborted thread's finally and the monitor
            // both still treat this run as current, even though workerThread is cleared below.
            if (this.workerThread != null) {
                // Only a live thread is aborted, with the window then restored and activated. A
                // thread that has already stopped just has its field cleared, and a second Dispose
                // finds the field null and only sets the flag again.
                if (this.workerThread.ThreadState != System.Threading.ThreadState.Stopped) {
                    // スレッドが生存中は中止する
                    this.workerThread.Abort();
                    // ウィンドウを復元する
                    Window.WindowState = System.Windows.Forms.FormWindowState.Normal;
                    // ウィンドウをアクティブにする
                    Window.Activate();
                }
                // 生存オブジェクトを削除する
                this.workerThread = null;
            }
        }
        #endregion Method
    }

    /// <summary>
    /// 段階的に値を変化させて処理を実行するクラス
    /// </summary>
    internal sealed class StepRunner {
        #region Field

        /// <summary>
        /// 最小値
        /// </summary>
        int min;

        /// <summary>
        /// 最大値
        /// </summary>
        int max;

        /// <summary>
        /// 増加値
        /// </summary>
        int step;

        /// <summary>
        /// 待機時間（ミリ秒）
        /// </summary>
        int millis;

        /// <summary>
        /// 実行処理
        /// </summary>
        System.Action<int> action;

        /// <summary>
        /// 終了後アクション
        /// </summary>
        System.Action<int> actionAfter;

        /// <summary>
        /// ロック
        /// </summary>
        object lockObject;

        /// <summary>
        /// 終了済み
        /// </summary>
        bool finished;
        #endregion Field

        #region Constructors

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        private StepRunner() {
            // ロック
            lockObject = new object();
        }
        #endregion Constructors

        #region StaticMethod

        /// <summary>
        /// 処理の開始
        /// </summary>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="step">増加値</param>
        /// <param name="millis">待機時間（ミリ秒）</param>
        /// <param name="action">実行処理</param>
        /// <param name="actionAfter">終了後アクション</param>
        /// <returns></returns>
        internal static StepRunner Run(int min, int max, int step, int millis, System.Action<int> action, System.Action<int> actionAfter) {
            // The constructor is private, so Run is how an instance is obtained. All fields are
            // assigned before Start queues the loop, so the pool thread starts with them in place.
            StepRunner runner = Create();
            runner.min = min;
            runner.max = max;
            runner.step = step;
            runner.millis = millis;
            runner.action = action;
            runner.actionAfter = actionAfter;
            // Start returns the same runner, so a caller can chain Lock to block until the loop
            // ends, or drop the result and let the loop run in the background.
            return runner.Start();
        }

        /// <summary>
        /// インスタンスの生成
        /// </summary>
        /// <returns></returns>
        private static StepRunner Create() {
            return new StepRunner();
        }
        #endregion StaticMethod

        #region Method

        /// <summary>
        /// 開始
        /// </summary>
        /// <returns></returns>
        private StepRunner Start() {
            // The loop runs on a thread-pool thread, and Start returns at once without waiting for
            // Worker to take the lock.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.Worker), null);
            return this;
        }

        /// <summary>
        /// 処理の完了待機
        /// </summary>
        /// <returns></returns>
        internal StepRunner Lock() {
            StepRunner result = null;
            object lockObj = lockObject;
            bool lockTaken = IntConstants.Constant(4080) != 0;
            try {
                // Monitor.Enter requires lockTaken to be false on entry and sets it true only once
                // the lock is held, so the finally releases only an acquired lock. Wait releases
                // the lock until Worker has ended, also when the pool thread has not taken it yet.
                System.Threading.Monitor.Enter(lockObj, ref lockTaken);
                while (!finished) System.Threading.Monitor.Wait(lockObj);
                // Once finished is seen true, Worker has made its last calls. If Worker finished
                // before Lock was called, Enter gets the lock and the while loop does not wait at
                // all.
                result = this;
            } finally {
                if (lockTaken) {
                    // 同期を解除
                    System.Threading.Monitor.Exit(lockObj);
                }
            }
            return result;
        }

        /// <summary>
        /// 待機
        /// </summary>
        /// <param name="state"></param>
        private void Worker(object state) {
            // ロック
            object lockObj = lockObject;
            // Worker holds the lock for the whole loop, including every sleep, so a Lock caller is
            // blocked until the finally releases it.
            bool lockTaken = IntConstants.Constant(4084) != 0;
            try {
                System.Threading.Monitor.Enter(lockObj, ref lockTaken);
                // Example with min 1 and max 3: the inner sweep runs three times and actionAfter
                // gets 1, 2 and 3. The final calls below pass max, so actionAfter sees 3 twice. If
                // min is greater than max, only the final calls run.
                for (int i = min; i <= max; i++) {
                    // Each sweep calls action with values running from one stored bound to the
                    // other, stepping by step and sleeping millis after each call. The values in a
                    // sweep do not depend on i.
                    for (int value = IntConstants.Constant(4088); value <= IntConstants.Constant(4092); value += step) {
                        action.Invoke(value);
                        System.Threading.Thread.Sleep(millis);
                    }
                    actionAfter.Invoke(i);
                }
                // 最後に終了値で呼び出す
                action.Invoke(IntConstants.Constant(4096));
                actionAfter.Invoke(max);
            } finally {
                // finished is set and waiters are pulsed in the finally, so a Lock caller is
                // released even if action or actionAfter throws, and the exception then leaves the
                // pool thread's callback.
                if (lockTaken) {
                    finished = true;
                    System.Threading.Monitor.PulseAll(lockObj);
                    // 同期を解除
                    System.Threading.Monitor.Exit(lockObj);
                }
            }
        }
        #endregion Method
    }
}
