/*
 * Shows one entry from a fixed table of game messages on a strip across the top of its parent
 * form, with an optional icon and image buttons, and raises MessageButtonClicked when a button is
 * clicked or its shortcut key is released. Setting Message stores the enum and redraws at once,
 * and OnPaint redraws too. ShowMessage indexes the table with the enum value, draws the English
 * text, and records each drawn button's type, shortcut key and hit rectangle in MessageButtons.
 * The mouse and key handlers test only against that array, so they act on whatever the last
 * ShowMessage call drew.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sudoku.MessageStrip {
	///<summary>
	///Enumaration of available Messages.
	/// string Messages[(int) messageEnum].English
	/// string Messages[(int) messageEnum].Portuguese
	/// MessageEnum Messages[(int) messageEnum].Icon
	/// ButtonSetEnum Messages[(int) messageEnum].ButtonSet
	///</summary>
	public enum MessagesEnum {
		/// <summary>
		/// None is not an index: ShowMessage checks for it before indexing Messages, and then
		/// blanks the strip instead.
		/// </summary>
		None							=	-1,
		/// <summary>
		/// Every value from 0 up is cast to int and used as an index into Messages, so the table
		/// entries must stay in this order, and a new value needs an entry at the matching
		/// position.
		/// </summary>
		Startup							=	0x00,
		GeneratingPuzzle					=	0x01,
		Quitting						=	0x02,
		UnableToSolvePuzzle				=	0x03,
		CanNotPaste						=	0x04,
		SolvedIncoherently					=	0x05,
		SolvedSuccessfully					=	0x06,
		SolveByComputer					=	0x07,
		ExitHelp						=	0x08,
		GettingSolution					=	0x09,
		GettingHint						=	0x0A,
		NoHintAvailable					=	0x0B
	}

	///<summary>
	///Enumaration of available Buttons.
	///</summary>
	public enum ButtonsEnum {
		/// <summary>
		/// Unused MessageButtons slots carry None, paired with an empty rectangle so they can never
		/// be hit.
		/// </summary>
		None							=	0x00,	
		Yes								=	0x01,
		No								=	0x02,
		Ok								=	0x04,
		Cancel							=	0x08,
		X								=	0x10,
		/// <summary>
		/// Escape is never stored in a button slot; KeyUp reports it for the Escape key before it
		/// checks any shortcuts.
		/// </summary>
		Escape							=	0x80
	}

	///<summary>
	///Enumaration of Button Sets connected to each message.
	///</summary>
	public enum ButtonSetEnum {
		/// <summary>
		/// ShowMessage has no case for NoButtons, so it falls to the default branch, which clears
		/// both slots.
		/// </summary>
		NoButtons						=	0x00,
		YesNo							=	0x01,
		OK								=	0x02,
		XButton							=	0x03
	}

	/// ---------------------------------------------------
	/// To use in the MessageButtonClicked Event Handler.
	/// ---------------------------------------------------
	public class MessageEventArgs: EventArgs
	{
		public readonly MessagesEnum	Message = MessagesEnum.None;
		public readonly ButtonsEnum		Button = ButtonsEnum.None;

		/// <summary>
		/// The constructor overwrites both field initializers, so None only appears when a caller
		/// passes it.
		/// </summary>
		public MessageEventArgs(MessagesEnum message, ButtonsEnum button)
		{
			Message = message;
			Button  = button;
		}
	}

	///<summary>
	///Control for Messages
	/// Message: Set/Get => Message shown
	/// MessageButtonClicked: Event which returns when a button is clicked.
	///                       e.Message: MessageEnum of Message dealing with.
	///                       e.Button: ButtonEnum of Buttom pressed.
	///</summary>
	public class SudokuMessage : System.Windows.Forms.UserControl
	{
		///<summary>
		///Private components.
		///</summary>
		private System.ComponentModel.Container components = null;

		///<summary>Icon Enumaration.</summary>
		public enum IconsEnum {None, Warning, Question};
		
		///<summary>
		///Structure for each message.
		///</summary>
		public struct MessageStruct
		{
			/// <summary>
			/// Only English is drawn by ShowMessage; Portuguese is stored but not read in this
			/// control.
			/// </summary>
			public string		English;
			public string		Portuguese;
			public IconsEnum	Icon;
			public ButtonSetEnum ButtonSet;
			
			public MessageStruct(string english, string portuguese, IconsEnum icon, ButtonSetEnum buttonSet)
			{
				English     = english;
				Portuguese  = portuguese;
				Icon		= icon;
				ButtonSet   = buttonSet;
			}
		}

			///<summary>
			///Structure for each buttom.
			///</summary>
			public struct ButtonStruct
			{
				/// <summary>
				/// Shape is in the control's own client coordinates, the same ones MouseEventArgs
				/// reports; a zero-size Shape contains no point, which is how a slot is switched
				/// off.
				/// </summary>
				public ButtonsEnum	Type;
				public Keys			Shortcut;
				public Rectangle	Shape;
			}

		///<summary>
		///Handler for the MessageButtonClicked Event;
		///</summary>
		public delegate void MessageButtonClickedHandler(object sender, MessageEventArgs e);
		/// <summary>
		/// Backing delegate for MessageButtonClicked; it stays null until a handler is added.
		/// </summary>
		private MessageButtonClickedHandler	m_messageButtonClickedHandler;


		///<summary>
		///Array of available messages.
		///</summary>
		private MessageStruct[]	Messages = new MessageStruct[]{
					new MessageStruct("Welcome to Sudoku For Sure. Press F2 to play, F1 for help.",
									  "Bem vindo(a) ao Sudoku For Sure. Prima F2 para jogar, F1 para ajuda.",
										IconsEnum.None,
										ButtonSetEnum.NoButtons),

					new MessageStruct("Generating puzzle...",
									  "Gerando puzzle...",
									  	IconsEnum.None,
									  	ButtonSetEnum.NoButtons),

					new MessageStruct("Are you sure you want to exit ?",
									  "Deseja realmente sair do programa ?",
									    IconsEnum.Question,
									    ButtonSetEnum.YesNo),

					new MessageStruct("Unable to solve puzzle",
									  "Puzzle impossível de resolver",
											IconsEnum.Warning,
											ButtonSetEnum.OK),

					new MessageStruct("Unable to convert the contents of the clipboard into a sudoku puzzle.",
									  "Impossível derivar um puzzle sudoku a partir do clipboard",
											IconsEnum.Warning,
											ButtonSetEnum.OK),

					new MessageStruct("Puzzle is incoherent.",
									  "Puzzle está incoerente.",
									  IconsEnum.Warning,
									  ButtonSetEnum.NoButtons),

					new MessageStruct("Puzzle solved successfully",
									  "Puzzle resolvido com sucesso",
									  IconsEnum.None,
									  ButtonSetEnum.OK),

					new MessageStruct("Are you sure you to resign ?",
									  "Deseja realmente desistir ?",
									  IconsEnum.Question,
									  ButtonSetEnum.YesNo),

					new MessageStruct("Press ESC to leave.",
									  "Prima ESC para sair.",
									  IconsEnum.None,
									  ButtonSetEnum.XButton),

					new MessageStruct("Determining puzzle solution...",
									  "Determinando solução do puzzle...",
									  IconsEnum.None,
									  ButtonSetEnum.NoButtons),

					new MessageStruct("Determining hint for cell...",
									  "Determinando ajuda para a célula...",
									  IconsEnum.None,
									  ButtonSetEnum.NoButtons),

					new MessageStruct("Unable to show hint.",
									  "Impossível mostrar pista...",
									  IconsEnum.Warning,
									  ButtonSetEnum.OK)
				};

		///<summary>
		///Array of available Message buttons.
		///</summary>
		public ButtonStruct[]			MessageButtons = new ButtonStruct[2];


		///<summary>
		///Images for the Icons
		///</summary>
		private Image	img = null;

		///<summary>
		///Fonts for the display of messages.
		///</summary>
		private Font	messageFont = null;

		///<summary>
		///Message being dealt with.
		///</summary>
		private MessagesEnum	message = MessagesEnum.None;


		///<summary>
		///Resource Manager for Images.
		///</summary>
		private ResourceManager rm = null;

		public SudokuMessage()		{
			InitializeComponent();

			messageFont = SystemInformation.MenuFont;
			// The icon and button images are looked up by name in this resource set each time
			// ShowMessage runs.
			rm = new ResourceManager("Sudoku.Sudoku", Assembly.GetExecutingAssembly());
		}

		///<summary>
		///Set/Get the message being currently shown.
		///</summary>
		public MessagesEnum Message {
			get {
					return message;
			     }
			// The strip is redrawn even when the same value is assigned again, and the button
			// slots are rebuilt.
			set {
					message = value;
					ShowMessage();
			    }
		}

		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		///<summary>
		///Display Current Message.
		///</summary>
		public void ShowMessage()
		{
			Graphics	g = null;
			// Horizontal shift for the text and buttons: 20 pixels when an icon is drawn at (2,2),
			// else 0.
			int			off = 0;

			Image		imgbtn = null;
			Image		imgnobtn = null;

			// Nothing is drawn and MessageButtons is left as it was until the control has a
			// parent, because the strip width below comes from ParentForm.ClientSize.
			if( Parent == null ) {
				return;
			}

			// Drawing goes straight onto the control through its own Graphics, so the setter can
			// repaint outside a paint event.
			g = CreateGraphics();

			if(message != MessagesEnum.None) {
				switch(Messages[(int) message].Icon) {
					case IconsEnum.None:
						img = null;
						off = 0;
						break;
					case IconsEnum.Question:
						img = (Image) rm.GetObject("QuestionIcon");
						off = 20;
						break;
					case IconsEnum.Warning:
						img = (Image) rm.GetObject("WarningIcon");
						off = 20;
						break;
					default:
						break;
				}
			}


			// Case normal message
			if(message != MessagesEnum.None) {
				// The strip spans the parent form's width, not the control's. Its height follows
				// the menu font: at a font height of 15, the border is 22 pixels tall from y=1,
				// and the fill is 20 pixels tall from y=2.
				g.DrawRectangle(Pens.WhiteSmoke, 1, 1, ParentForm.ClientSize.Width  - 3, messageFont.GetHeight() + 7);
				g.FillRectangle(Brushes.LightYellow, 2, 2, ParentForm.ClientSize.Width - 4, messageFont.GetHeight() + 5);
				g.DrawString(Messages[(int) message].English, messageFont, Brushes.Black, 4+off, 4);
				
				
				// The measured text width places the buttons just after the text. For example,
				// with a width of 300 and an icon (off=20), Yes goes at x=322 and No at 325 plus
				// Yes's width, which leaves a 3-pixel gap.
				SizeF	msgbound = g.MeasureString(Messages[(int) message].English, messageFont);

				if(img != null) {
					g.DrawImage(img, 2, 2);
				}

				switch(Messages[(int) message].ButtonSet) {
					case ButtonSetEnum.YesNo:
						imgbtn = (Image) rm.GetObject("YesButton");
						g.DrawImage(imgbtn, (int) msgbound.Width + 2 + off, 3);
						MessageButtons[0].Type     = ButtonsEnum.Yes;
						MessageButtons[0].Shortcut = Keys.Y;
						MessageButtons[0].Shape.X  = (int) msgbound.Width + 2 + off; MessageButtons[0].Shape.Y = 3;
						MessageButtons[0].Shape.Width  = imgbtn.Width;
						MessageButtons[0].Shape.Height = imgbtn.Height;

						imgnobtn = (Image) rm.GetObject("NoButton");
						g.DrawImage(imgnobtn, (int) msgbound.Width + 5 + off + imgbtn.Width, 3);
						MessageButtons[1].Type     = ButtonsEnum.No;
						MessageButtons[1].Shortcut = Keys.N;
						MessageButtons[1].Shape.X  = (int) msgbound.Width + 5 + off + imgbtn.Width; MessageButtons[1].Shape.Y = 3;
						MessageButtons[1].Shape.Width  = imgnobtn.Width;
						MessageButtons[1].Shape.Height = imgnobtn.Height;

						break;
					case ButtonSetEnum.OK:
						imgbtn = (Image) rm.GetObject("OkButton");
						g.DrawImage(imgbtn, (int) msgbound.Width + 2 + off, 3);
						MessageButtons[0].Type     = ButtonsEnum.Ok;
						// The OK button answers to Enter; a click reports Ok either way.
						MessageButtons[0].Shortcut = Keys.Enter;
						MessageButtons[0].Shape.X  = (int) msgbound.Width + 2 + off; MessageButtons[0].Shape.Y = 3;
						MessageButtons[0].Shape.Width  = imgbtn.Width;
						MessageButtons[0].Shape.Height = imgbtn.Height;
						// Slot 1 is zeroed so that a No button left from an earlier YesNo message
						// can no longer be clicked or triggered by N.
						MessageButtons[1].Type     = ButtonsEnum.None;
						MessageButtons[1].Shortcut = Keys.NoName;
						MessageButtons[1].Shape.X  = 0; MessageButtons[1].Shape.Y = 0;
						MessageButtons[1].Shape.Width  = 0;
						MessageButtons[1].Shape.Height = 0;
						break;
					case ButtonSetEnum.XButton:
						imgbtn = (Image) rm.GetObject("XButton");
						// The X button is right-aligned with a 2-pixel margin, whatever the text
						// width. Its shortcut is Escape, but KeyUp catches Escape first and
						// reports Escape, so only a click reports X.
						g.DrawImage(imgbtn, ParentForm.ClientSize.Width - imgbtn.Width - 2, 3);
						MessageButtons[0].Type     = ButtonsEnum.X;
						MessageButtons[0].Shortcut = Keys.Escape;
						MessageButtons[0].Shape.X  = ParentForm.ClientSize.Width - imgbtn.Width - 2; MessageButtons[0].Shape.Y = 3;
						MessageButtons[0].Shape.Width  = imgbtn.Width;
						MessageButtons[0].Shape.Height = imgbtn.Height;
						MessageButtons[1].Type     = ButtonsEnum.None;
						MessageButtons[1].Shortcut = Keys.NoName;
						MessageButtons[1].Shape.X  = 0; MessageButtons[1].Shape.Y = 0;
						MessageButtons[1].Shape.Width  = 0;
						MessageButtons[1].Shape.Height = 0;
						break;
					default:
						// no buttons: none of the last message's stay active
						MessageButtons[0].Type     = MessageButtons[1].Type     = ButtonsEnum.None;
						MessageButtons[0].Shortcut = MessageButtons[1].Shortcut = Keys.NoName;
						MessageButtons[0].Shape    = MessageButtons[1].Shape    = Rectangle.Empty;
						break;
				}
			}
			else {
				// With no message, the strip is painted white and both slots are zeroed, so clicks
				// and shortcuts do nothing. The Escape key still raises the event, with Message
				// None.
				g.FillRectangle(Brushes.White, 1, 1, ParentForm.ClientSize.Width  - 3, messageFont.GetHeight() + 7);
				MessageButtons[0].Type     = ButtonsEnum.None;
				MessageButtons[0].Shortcut = Keys.NoName;
				MessageButtons[0].Shape.X  = 0; MessageButtons[0].Shape.Y = 0;
				MessageButtons[0].Shape.Width  = 0;
				MessageButtons[0].Shape.Height = 0;
				MessageButtons[1].Type     = ButtonsEnum.None;
				MessageButtons[1].Shortcut = Keys.NoName;
				MessageButtons[1].Shape.X  = 0; MessageButtons[1].Shape.Y = 0;
				MessageButtons[1].Shape.Width  = 0;
				MessageButtons[1].Shape.Height = 0;
			}

			// The images are released once drawn, so img holds no live image between calls; the
			// next call fetches them again from rm.
			if(img != null) img.Dispose();
			if(imgbtn != null) imgbtn.Dispose();
			if(imgnobtn != null) imgnobtn.Dispose();
			g.Dispose();
		}
	
		/// <summary>
		/// The 216x24 size is only a default; ShowMessage draws to the parent form's width. The
		/// three handlers read MessageButtons as ShowMessage last set it.
		/// </summary>
		private void InitializeComponent()
		{
			Name = "SudokuMessage";
			Size = new Size(216, 24);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SudokuMessage_MouseUp);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SudokuMessage_KeyUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SudokuMessage_MouseMove);

		}

		///<summary>
		///Paint Routine
		///</summary>
		protected override void OnPaint(PaintEventArgs e) {

			base.OnPaint(e);

			// Every repaint reruns the whole ShowMessage, including the resource lookups, and
			// rebuilds the button slots.
			ShowMessage();
		}

		///<summary>
		///Routine run when mouse button is lifted.
		///</summary>
		private void SudokuMessage_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int		i = 0;		

			// Scan through the buttons
			for(i = 0; i < MessageButtons.Length; i++) {
				// Mouse button up within one of the buttons
				if(MessageButtons[i].Shape.Contains(e.X, e.Y)) {
					// Slot 0 is tested first, and the loop stops at the first hit, so only one
					// event is raised per click. The event carries the current Message together
					// with the button that was hit.
					MessageEventArgs mea = new MessageEventArgs(this.Message, this.MessageButtons[i].Type);
					OnMessageButtonClicked(mea);
					return;
				}
			}
		}

		///<summary>
		///Key released test.
		///</summary>
		private void SudokuMessage_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int		i = 0;

			// If Escape key is pressed, its treated as closing the dialig.
			if(e.KeyCode == Keys.Escape) {
					// This fires for any message, with or without buttons, so subscribers must
					// check e.Message before acting on Escape.
					MessageEventArgs mea = new MessageEventArgs(this.Message, ButtonsEnum.Escape);
					OnMessageButtonClicked(mea);
					return;
			}
			// Scan through the buttons
			for(i = 0; i < MessageButtons.Length; i++) {	
				// Required key is pressed
				if(MessageButtons[i].Shortcut == e.KeyCode) {
					// The released key is compared with each slot's Shortcut, for example Y gives
					// Yes and N gives No. Zeroed slots hold Keys.NoName, which ordinary keys do
					// not match.
					MessageEventArgs mea = new MessageEventArgs(this.Message, MessageButtons[i].Type);
					OnMessageButtonClicked(mea);
					return;
				}
			}
		}

		///<summary>
		///Mouse Move to generate cursor change
		///</summary>
		private void SudokuMessage_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bool	isOnControl = false;
			int		i = 0;

			// Scan through the buttons
			for(i = 0; i < MessageButtons.Length; i++) {
				// Every slot is checked without stopping early; zero-size slots never count as a
				// hit.
				isOnControl = isOnControl || MessageButtons[i].Shape.Contains(e.X, e.Y);
			}

			// Change between cursor types
			if(isOnControl && Cursor.Equals(Cursors.Default)) {
				// The cursor only switches between Default and Hand, so a cursor set to anything
				// else is left untouched.
				this.Cursor = Cursors.Hand;
				return;
			}
			if(!isOnControl && Cursor.Equals(Cursors.Hand)) {
				this.Cursor = Cursors.Default;
				return;
			}
		}

		///<summary>
		///MessageButtonClicked event handler.
		///</summary>
		protected virtual void OnMessageButtonClicked(MessageEventArgs mea) {
			// The event is raised on the thread that ran the input handler, and nothing happens
			// when no handler is attached.
			if( m_messageButtonClickedHandler != null ) {
				m_messageButtonClickedHandler(this,mea);
			}
		}

		public event MessageButtonClickedHandler MessageButtonClicked
		{
			// Synchronized makes add and remove lock on this instance, so concurrent subscriptions
			// cannot lose a handler when the delegate is combined.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_messageButtonClickedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_messageButtonClickedHandler -= value;
			}
		}
	}
}
