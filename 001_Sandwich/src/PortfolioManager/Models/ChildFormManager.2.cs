/*
 * Keeps at most one open child form per string ID in a process-wide singleton, so a request for an
 * ID that is already open reuses that form instead of creating a new one. ShowChildForm creates
 * and registers the form on the first request for an ID. It then restores the form, centres it on
 * the screen under the cursor, shows it and raises it. CloseChildForm closes the form, and the
 * FormClosed handler removes its dictionary entry. The Guid overloads use the Guid's string form
 * as the ID.
 */
using System;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Models
{
    public class ChildFormManager
    {
        // #6-1 ChildFormManagerシングルトンを実装
        private static readonly ChildFormManager _instance;

        // 開いているフォリオリストフォームを管理するDictionary
        private System.Collections.Generic.Dictionary<string, System.Windows.Forms.Form> _childForms = new();

        private ChildFormManager()
        {
        }

        static ChildFormManager()
        {
            _instance = new ChildFormManager();
        }

        public static ChildFormManager Instance
        {
            get => _instance;
        }


        // #6-2 フォリオ子画面を開く。もし、すでにフォリオ子画面が開いている場合、フォームを通常サイズに戻し、最前面に表示
        // id: IDを使ってフォームを管理するための識別子　type: フォームタイプ　parameters: フォームの初期化するため引数
        public void ShowChildForm(Guid guid, Type type, params object[] parameters)
        {
            ShowChildForm(guid.ToString(), type, parameters);
        }

        public void ShowChildForm(String id, Type type, params object[] parameters)
        {
            // ChildFormの辞書から、フォーム識別IDがあるかどうかを確認する
            if (!_childForms.TryGetValue(id, out var frm))
            {
                // 指定したフォーム識別IDがない場合、新しいインスタンスを作製する
                frm = (System.Windows.Forms.Form)Activator.CreateInstance(type, parameters);

                // 識別IDとChildFormのマッピングを辞書へ保存する
                _childForms.Add(id, frm);


                frm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                // Subscribed only when the form is created, so that closing the form later removes
                // its entry.
                frm.FormClosed += Frm_FormClosed;
            }

            // フォームがFormManagerの管理するのインスタンスかどうか確認する
            if (frm is not IChildForm pfolioForm) return;

            // The form is restored to normal size first, so it shows at its normal size before
            // being repositioned.
            if (frm.WindowState == System.Windows.Forms.FormWindowState.Minimized || frm.WindowState == System.Windows.Forms.FormWindowState.Maximized)
            {
                frm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            }

            // マウスが存在しているスクリーンを取得
            var screen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);
            // スクリーンの幅と高さを取得
            int screenWidth = screen.Bounds.Width;
            int screenHeight = screen.Bounds.Height;
            // 中央揃えで、X・Y座標を計算
            int x = screen.Bounds.X + (screenWidth - frm.Width) / 2;
            // Example: a 1920x1080 screen at X=1920, Y=0 and an 800x600 form give x = 1920 + 560 =
            // 2480 and y = 0 + 240 = 240.
            int y = screen.Bounds.Y + (screenHeight - frm.Height) / 2;

            frm.Location = new System.Drawing.Point(x, y);

            frm.Show();
            frm.BringToFront();
        }



        // #6-4 指定したフォーム識別IDがあるかどうかを確認する
        public bool HasChildForm(Guid id)
        {
            return HasChildForm(id.ToString());
        }

        public bool HasChildForm(string id)
        {
            return _childForms.ContainsKey(id);
        }


        // #6-3 指定した子FormのIDからフォーム画面を閉める
        public void CloseChildForm(Guid id)
        {
            CloseChildForm(id.ToString());
        }
        public void CloseChildForm(string id)
        {
            // ChildFormの辞書から、フォーム識別IDがあるかどうかを確認する
            // TryGetValueで戻り値をbool値にして、Formを直接 _childFormsに見つけて取得できますので、無駄なループをしません
            if (!_childForms.TryGetValue(id, out var formTarget)) return;

            // The entry is not removed here; Close raises FormClosed, and that handler removes it.
            formTarget.Close();
        }


        // #6-5 ChildFormが閉じられた時、いままで開いてきたChildFormの状態を管理するDictionaryからChildFormを削除する
        private void Frm_FormClosed(object? sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            try
            {
                if (sender is not IChildForm childForms) return;

                // Removes by the form's own FormID, so the entry goes only if that value equals
                // the ID the form was registered under.
                _childForms.Remove(childForms.FormID);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so an exception here does not escape the
                // close event.
                Loggers.Instance?.LoggerSync?.Error(ex, "Frm_FormClosed");
            }
        }
    }
}
