using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Xml;

namespace DoubleBeerBlaster
{
	/// <summary>
	/// Holds the menus and frames read from XML and looks them up by name.
	/// </summary>
	public class MenuManager
	{

		private List<Menu> LoadedMenus;
		private List<GUIFrame> LoadedFrames;

		//Some rendering info
		private SpriteBatch Sprites;
		private Texture2D MenuTex;
		private SpriteFont Font;
		private int ViewportWidth;
		private int ViewportHeight;

		/// <summary>
		/// Must run before LoadMenus. It creates both lists and records the viewport size used for
		/// centring.
		/// </summary>
		public void LoadContent(ContentManager content, GraphicsDevice device)
		{
			LoadedMenus = new List<Menu>();
			LoadedFrames = new List<GUIFrame>();

			Sprites = new SpriteBatch(device);

			//Load Content
			Font = content.Load<SpriteFont>("HUD\\GFGesetz2");
			MenuTex = content.Load<Texture2D>("HUD\\MetalMenuBorder");

			//Get the viewport dimensions
			ViewportWidth = device.Viewport.Width;
			ViewportHeight = device.Viewport.Height;
		}

		/// <summary>
		/// Loads all menus from an XML data file
		/// </summary>
		/// <param name="filename">Location of this file</param>
		public void LoadMenus(string filename)
		{
			//Load XML file to read from
			XmlTextReader reader = new XmlTextReader(filename);
			// With no resolver, external DTDs and entities in the file are not fetched.
			reader.XmlResolver = null;

			//Holds the last loaded menu
			Menu lastLoaded = null;

			// The reader is disposed even if parsing throws. Non-numeric X, Y, Width or Height
			// values make Convert.ToInt32 throw FormatException.
			using (reader)
			while (reader.Read())
			{
				//Only detect start elements
				if (reader.NodeType == XmlNodeType.Element)
				{
					//Create a new menu if we have found one
					if (reader.Name == "Menu")
					{
						//variables for reading a new menu
						lastLoaded = new Menu();

						//Load the dimensions and name
						Rectangle temp = new Rectangle();
						// "Center" overrides any number. Centring waits until every attribute is
						// read, so Width is known whatever the order. With a 1280 viewport and a
						// width of 400, X becomes 440.
						bool centerX = false;
						bool centerY = false;

						while (reader.MoveToNextAttribute())
						{
							//Set the specified attribute
							if (reader.Name == "X")
							{
								//Center value on the x
								if (reader.Value == "Center")
									centerX = true;

								else
									temp.X = Convert.ToInt32(reader.Value);
							}

							else if (reader.Name == "Y")
							{
								//Center value on the y
								if (reader.Value == "Center")
									centerY = true;

								else
									temp.Y = Convert.ToInt32(reader.Value);
							}

							else if (reader.Name == "Width")
								temp.Width = Convert.ToInt32(reader.Value);

							else if (reader.Name == "Height")
								temp.Height = Convert.ToInt32(reader.Value);

							else if (reader.Name == "Name")
								lastLoaded.Name = reader.Value;
						}

						//Center around x or y
						if (centerX)
							temp.X = (ViewportWidth - temp.Width) / 2;

						if (centerY)
							temp.Y = (ViewportHeight - temp.Height) / 2;

						//Add a new empty menu
						lastLoaded.Initialize(Sprites, MenuTex, Font, temp);

						//Add our new loaded menu to the manager
						LoadedMenus.Add(lastLoaded);
					}

					//Load the items for the last menu
					else if (reader.Name == "Item")
					{
						//Local copies of values
						string buttonText = "Default";
						// A missing Text gives "Default", and a missing Action or Data gives an
						// empty string. Each Item is added to the most recent Menu, so an Item
						// before any Menu has no menu to join.
						string function = "";
						string data = "";

						while (reader.MoveToNextAttribute())
						{
							if (reader.Name == "Text")
								buttonText = reader.Value;

							else if (reader.Name == "Action")
								function = reader.Value;

							else if (reader.Name == "Data")
								data = reader.Value;
						}

						//Add a new item to the manager
						lastLoaded.AddItem(new MenuItem(buttonText, function, data));
					}

					//Load a frame
					else if (reader.Name == "Frame")
					{
						// Frames follow the same attribute rules as menus, plus Text for the shown
						// string.
						GUIFrame temp = new GUIFrame();

						//Load the dimensions and name
						Rectangle dimensions = new Rectangle();
						bool centerX = false;
						bool centerY = false;

						while (reader.MoveToNextAttribute())
						{
							//Set the specified attribute
							if (reader.Name == "X")
							{
								//Center value on the x
								if (reader.Value == "Center")
									centerX = true;

								else
									dimensions.X = Convert.ToInt32(reader.Value);
							}

							else if (reader.Name == "Y")
							{
								//Center value on the y
								if (reader.Value == "Center")
									centerY = true;

								else
									dimensions.Y = Convert.ToInt32(reader.Value);
							}

							else if (reader.Name == "Width")
								dimensions.Width = Convert.ToInt32(reader.Value);

							else if (reader.Name == "Height")
								dimensions.Height = Convert.ToInt32(reader.Value);

							else if (reader.Name == "Name")
								temp.Name = reader.Value;
							
							else if (reader.Name == "Text")
								temp.DisplayText = reader.Value;
						}

						//Center around x or y
						if (centerX)
							dimensions.X = (ViewportWidth - dimensions.Width) / 2;

						if (centerY)
							dimensions.Y = (ViewportHeight - dimensions.Height) / 2;

						//Initialize the new frame
						temp.Initialize(Sprites, MenuTex, Font, dimensions);

						//Add our new loaded frame to the manager
						LoadedFrames.Add(temp);
					}
				}
			}
		}

		/// <summary>
		/// Gets a currently loaded menu by name
		/// </summary>
		/// <param name="name">The name of the menu to search for</param>
		/// <returns>The menu with that string name</returns>
		public Menu GetMenu(string name)
		{
			//Search loaded menus
			foreach (Menu m in LoadedMenus)
				if (m.Name == name)
					return m;

			//Not found
			return null;
		}

		/// <summary>
		/// Linear search. With duplicate names the first loaded wins, and an unknown name returns
		/// null.
		/// </summary>
		public GUIFrame GetFrame(string name)
		{
			//Search loaded frames
			foreach (GUIFrame m in LoadedFrames)
				if (m.Name == name)
					return m;

			//Not found
			return null;
		}
	}
}
