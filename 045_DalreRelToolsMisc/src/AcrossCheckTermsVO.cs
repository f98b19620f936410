/*
 * Runs a term check through an AcrossCheckTerms dialog and reports the outcome as a three-slot
 * string array: status, error text, term. The dialog is built from two URLs and the
 * semicolon-separated type list, and is shown only when SetTerm returns a positive count. Status
 * "1" carries GetTerm's value, "2" means the dialog closed without OK, and "0" carries the
 * exception text.
 */
using System;
using System.Windows.Forms;
using DalreRel.Tools.Misc;

namespace DalreRel.Tools.Misc
{
    public class AcrossCheckTermsVO
    {
        public string[] CheckTerm(string in_strURL, string in_strTermURL, string in_strTypes, string in_strTerm, int in_lcidSource, int in_lcidDest)
        {
            try { 
                AcrossCheckTerms check = new AcrossCheckTerms(in_strURL, in_strTermURL, in_strTypes.Split(';'));

                DialogResult result = DialogResult.OK;
                // A zero or negative SetTerm result skips the dialog, so result stays OK and the
                // term is still read back as "1".
                if (check.SetTerm(in_strTerm, in_lcidSource, in_lcidDest) > 0)
                    result = check.ShowDialog();

                string[] res = new string[3];
                if (result == DialogResult.OK)
                {
                    res[0] = "1";
                    res[1] = "";
                    res[2] = check.GetTerm();
                }
                else
                {
                    res[0] = "2";
                    res[1] = "";
                    res[2] = "";
                }
                return res;
            }
            catch(Exception ex)
            {
                string[] res = new string[3];
                res[0] = "0";
                res[1] = ex.ToString();
                res[2] = "";
                return res;
            }
        }
    }
}
