// Stand-in for the SysKobo framework's SQL parameter dialog: values given by the caller instead of typed in.
namespace SysKobo.Forms
{
    public partial class formViewParam
    {
        /// <summary>Takes the values, in marker order, as the parameters of row idx (after SetArrayParam).</summary>
        public void SetAutoParam(string[] values)
        {
            for (int i = 0; i < values.Length && i < 8; i++)
                pValue[idx, i] = values[i];
        }
    }
}
