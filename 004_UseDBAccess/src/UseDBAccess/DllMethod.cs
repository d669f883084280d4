/*
 * Reaches classes in separate DLLs through reflection and manages one shared wait window.
 * VB_Keybd_Event and CallDllMethod each load a MainTabApp type with Tool.LoadClass, create it with
 * its parameterless constructor, look up a public method by name and invoke it with a single
 * MenuParam argument. CallDllMethod returns that method's result as a TabPage, or null when a load
 * or lookup step fails. WaitFormShow keeps its form in a static field, so show and hide calls from
 * anywhere work on the same instance.
 */
using System.Windows.Forms;
using System;
using System.Reflection;
using SysKobo.Controls.DataGridMenu;
using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess
{
	public class DllMethod
	{
        /// <summary>
        /// Null when no wait form has been created or after a hide call; WaitFormShow is the only
        /// code that sets it.
        /// </summary>
        private static UForm.WaitForm waitForm = null;

        /// <Summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機能　 ：UseVB.dll の VB_Keybd_Event を呼び出す
        /// 戻り値 ：void
        /// 引数　 ：byte
        /// 作成日 ：2011/12/08 
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </Summary>
        public static void VB_Keybd_Event(byte bKey = 0)
        {
            MenuParam mParam = new MenuParam();
            // The key byte reaches the loaded method inside the MenuParam's nDBNo field, not as an
            // argument of its own.
            mParam.nDBNo = bKey;

            Type type = Tool.LoadClass(mParam.fOwner, "UseVB.dll", "UseVB.MainTabApp");
            if (type == null)
            {
                return;
            }

            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);    //コンストラクタ情報 Type.EmptyTypes 引数がないことを指す
            object mainTabApp = ctor.Invoke(new object[] { });
            MethodInfo method = type.GetMethod("VB_Keybd_Event");           //メソッド情報
            if (method == null)
            {
                errinfo.MsgShow(mParam.fOwner, "メソッドの読み込みに失敗しました。");
            }
            else
            {
                method.Invoke(mainTabApp, new object[] { mParam });
            }
        }

        /// <Summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機能　 ：コールバック　処理
        /// 戻り値 ：void
        /// 作成日 ：2011/12/08 
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </Summary>
        public static System.Windows.Forms.TabPage CallDllMethod(formBase f, string strMethod, string strOpsions = "")
        {
            Type type = Tool.LoadClass(f, "UseDBAccess.dll", "UseDBAccess.MainTabApp");
            if (type == null)
            {
                return null;
            }
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);    //コンストラクタ情報 Type.EmptyTypes 引数がないことを指す
            object mainTabApp = ctor.Invoke(new object[] { });
            if (mainTabApp == null)
            {
                return null;
            }
            MethodInfo method = mainTabApp.GetType().GetMethod(strMethod);           //メソッド情報
            if (method == null)
            {
                return null;
            }
            MenuParam mParam = new MenuParam(f, null, null, "", "", strOpsions, null);
            // A null return passes through as null; any other result that is not a TabPage makes
            // the cast throw.
            return (System.Windows.Forms.TabPage)method.Invoke(mainTabApp, new object[] { mParam });
        }

        /// <summary>
        ///	Wait 待機画面
        /// </summary>
        public static void WaitFormShow(bool bShow, object sender = null, string formText = "")
        {
            if (bShow)
            {
                formBase f = sender as formBase;
                if (waitForm == null)
                {
                    waitForm = new UForm.WaitForm();
                }
                else
                {
                    // A form that is still showing is left as it is, so repeated show calls open
                    // only one form; a closed one is replaced.
                    if (waitForm.bShowForm)
                    {
                        return;
                    }
                    waitForm = new UForm.WaitForm();
                }
                if (f != null)
                {
                    waitForm.form_Init(f.iniFile.iniFileName);
                }
                waitForm.Text = formText;
                waitForm.Show(f);
                // DoEvents lets the new form paint before the caller goes on with its work on the
                // same thread.
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                if (waitForm != null)
                {
                    if (waitForm.bShowForm)
                    {
                        waitForm.Close();
                    }
                    // The field is cleared even when the form was already closed, so the next show
                    // call builds a fresh form.
                    waitForm = null;
                }
            }
        }
    }
}
