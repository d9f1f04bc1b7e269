using System.Collections.Generic;
using System.Windows.Forms;

namespace ExceptionManager
{
    /// <summary>
    /// Form che viene visualizzata per la visualizzazione dello stack
    /// </summary>
    public partial class StackForm : Form
    {
        /// <summary>
        /// costruttore della form
        /// </summary>
       public StackForm()
        {
            InitializeComponent();
        }

       /// <summary>
       /// metodo per accedere, ssetare e ottenere lo stack
       /// </summary>
       public string Stack
       {
           get 
           {
               return this.richTextBox1.Text;
           }
           set 
           {
               // ReadOnly blocks only user edits; assigning here replaces the whole text.
               this.richTextBox1.Text = value;
           }
       }

    }
}
