/*
 * A progress window that shows drawing and block counters, the current step and content text, and
 * a progress bar with a percent label. Each public method writes one control and then calls
 * Application.DoEvents, so the form repaints while the caller keeps running a long job on the UI
 * thread. Call resetProgressControl before a series of setProgressControl calls so the bar starts
 * at zero with a known maximum. InitializeComponent takes layout, texts and the icon from the
 * form's resources.
 */
#nullable disable
namespace RevitToDWG
{
  public class ProgressDisplay : System.Windows.Forms.Form
  {
    private System.Windows.Forms.TextBox textDwgProcessed;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox textCurrentProcess;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox textDwgNr;
    private System.Windows.Forms.TextBox textDwgTotal;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TextBox textContent;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox textBlocksTotal;
    private System.Windows.Forms.TextBox textBlockNr;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.TextBox textBlock;
    private System.Windows.Forms.Label text_percent;
    private System.Windows.Forms.Label label9;
    private System.ComponentModel.IContainer components = (System.ComponentModel.IContainer) null;

    public ProgressDisplay() => this.InitializeComponent();

    public void resetProgressControl(int maxVal)
    {
      this.progressBar1.Minimum = 0;
      this.progressBar1.Maximum = maxVal;
      this.progressBar1.Value = 0;
      this.text_percent.Text = "0 %";
      // DoEvents processes pending window messages, so the reset bar is painted before the
      // caller's next long step.
      System.Windows.Forms.Application.DoEvents();
    }

    public void setProgressControl(int val)
    {
      // Value may not exceed Maximum, so an overshooting value grows the range to val + 10 first:
      // with Maximum 100 and val 105, Maximum becomes 115 and the label shows 91 %.
      if (this.progressBar1.Maximum < val)
        this.progressBar1.Maximum = val + 10;
      this.progressBar1.Value = val;
      double num = 0.0;
      // With Minimum equal to Maximum, as after resetProgressControl(0), the division is skipped
      // and the label stays at 0 %.
      if (this.progressBar1.Minimum != this.progressBar1.Maximum)
        num = (double) (this.progressBar1.Value - this.progressBar1.Minimum) / (double) (this.progressBar1.Maximum - this.progressBar1.Minimum) * 100.0;
      // Adding 0.5 before the int cast rounds to the nearest whole percent: value 2 of maximum 3
      // gives 66.67 + 0.5, so the label shows 67 %.
      this.text_percent.Text = ((int) (num + 0.5)).ToString() + " %";
      System.Windows.Forms.Application.DoEvents();
    }

    public void setDwgProcessed(string text)
    {
      this.textDwgProcessed.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void setProcessStep(string text)
    {
      this.textCurrentProcess.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void setDwgTotal(string text)
    {
      this.textDwgTotal.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void incrementDwgsTotal()
    {
      // The box text must already hold an integer, for example from setDwgTotal("3"), which this
      // turns into "4"; other text makes Convert.ToInt32 throw.
      int num = System.Convert.ToInt32(this.textDwgTotal.Text) + 1;
      this.textDwgTotal.Text = num.ToString();
      System.Windows.Forms.Application.DoEvents();
    }

    public void setDwgNr(string text)
    {
      this.textDwgNr.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void setBlocksTotal(string text)
    {
      this.textBlocksTotal.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void setBlockNr(string text)
    {
      this.textBlockNr.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void setContent(string text)
    {
      this.textContent.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    public void setBlock(string text)
    {
      this.textBlock.Text = text;
      System.Windows.Forms.Application.DoEvents();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Each control's position, size and text come from the resource entry that matches its name,
    /// so a renamed control also needs its resource keys renamed. Layout is suspended while the
    /// controls are set up and added.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (ProgressDisplay));
      this.textDwgProcessed = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.textCurrentProcess = new System.Windows.Forms.TextBox();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.textDwgNr = new System.Windows.Forms.TextBox();
      this.textDwgTotal = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.textContent = new System.Windows.Forms.TextBox();
      this.label8 = new System.Windows.Forms.Label();
      this.textBlocksTotal = new System.Windows.Forms.TextBox();
      this.textBlockNr = new System.Windows.Forms.TextBox();
      this.label7 = new System.Windows.Forms.Label();
      this.textBlock = new System.Windows.Forms.TextBox();
      this.text_percent = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      componentResourceManager.ApplyResources((object) this.textDwgProcessed, "textDwgProcessed");
      this.textDwgProcessed.Name = "textDwgProcessed";
      componentResourceManager.ApplyResources((object) this.label1, "label1");
      this.label1.Name = "label1";
      componentResourceManager.ApplyResources((object) this.label2, "label2");
      this.label2.Name = "label2";
      componentResourceManager.ApplyResources((object) this.textCurrentProcess, "textCurrentProcess");
      this.textCurrentProcess.Name = "textCurrentProcess";
      componentResourceManager.ApplyResources((object) this.progressBar1, "progressBar1");
      this.progressBar1.Name = "progressBar1";
      componentResourceManager.ApplyResources((object) this.label3, "label3");
      this.label3.Name = "label3";
      componentResourceManager.ApplyResources((object) this.label4, "label4");
      this.label4.Name = "label4";
      componentResourceManager.ApplyResources((object) this.textDwgNr, "textDwgNr");
      this.textDwgNr.Name = "textDwgNr";
      componentResourceManager.ApplyResources((object) this.textDwgTotal, "textDwgTotal");
      this.textDwgTotal.Name = "textDwgTotal";
      componentResourceManager.ApplyResources((object) this.label5, "label5");
      this.label5.Name = "label5";
      componentResourceManager.ApplyResources((object) this.label6, "label6");
      this.label6.Name = "label6";
      componentResourceManager.ApplyResources((object) this.textContent, "textContent");
      this.textContent.Name = "textContent";
      componentResourceManager.ApplyResources((object) this.label8, "label8");
      this.label8.Name = "label8";
      componentResourceManager.ApplyResources((object) this.textBlocksTotal, "textBlocksTotal");
      this.textBlocksTotal.Name = "textBlocksTotal";
      componentResourceManager.ApplyResources((object) this.textBlockNr, "textBlockNr");
      this.textBlockNr.Name = "textBlockNr";
      componentResourceManager.ApplyResources((object) this.label7, "label7");
      this.label7.Name = "label7";
      componentResourceManager.ApplyResources((object) this.textBlock, "textBlock");
      this.textBlock.Name = "textBlock";
      componentResourceManager.ApplyResources((object) this.text_percent, "text_percent");
      this.text_percent.Name = "text_percent";
      componentResourceManager.ApplyResources((object) this.label9, "label9");
      this.label9.Name = "label9";
      componentResourceManager.ApplyResources((object) this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add((System.Windows.Forms.Control) this.label9);
      this.Controls.Add((System.Windows.Forms.Control) this.text_percent);
      this.Controls.Add((System.Windows.Forms.Control) this.textBlock);
      this.Controls.Add((System.Windows.Forms.Control) this.label7);
      this.Controls.Add((System.Windows.Forms.Control) this.label8);
      this.Controls.Add((System.Windows.Forms.Control) this.textBlocksTotal);
      this.Controls.Add((System.Windows.Forms.Control) this.textBlockNr);
      this.Controls.Add((System.Windows.Forms.Control) this.textContent);
      this.Controls.Add((System.Windows.Forms.Control) this.label6);
      this.Controls.Add((System.Windows.Forms.Control) this.label5);
      this.Controls.Add((System.Windows.Forms.Control) this.textDwgTotal);
      this.Controls.Add((System.Windows.Forms.Control) this.textDwgNr);
      this.Controls.Add((System.Windows.Forms.Control) this.label4);
      this.Controls.Add((System.Windows.Forms.Control) this.label3);
      this.Controls.Add((System.Windows.Forms.Control) this.label2);
      this.Controls.Add((System.Windows.Forms.Control) this.textCurrentProcess);
      this.Controls.Add((System.Windows.Forms.Control) this.label1);
      this.Controls.Add((System.Windows.Forms.Control) this.textDwgProcessed);
      this.Controls.Add((System.Windows.Forms.Control) this.progressBar1);
      this.Name = nameof (ProgressDisplay);
      this.Icon = (System.Drawing.Icon) componentResourceManager.GetObject("$this.Icon");
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
