#pragma warning disable 1591

namespace CyroTec.UI
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
		}
		
		public class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Color
		{
			
			public const int alertlayer_background = 2131034114;
			
			public const int primary_text_light_disabled = 2131034115;
			
			public const int primary_text_pale = 2131034117;
			
			public const int title_color = 2131034113;
			
			public const int title_with_media = 2131034116;
			
			public const int titlebar_background = 2131034112;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public class Drawable
		{
			
			public const int btn_back = 2130837504;
			
			public const int btn_back_disabled = 2130837505;
			
			public const int btn_back_enabled = 2130837506;
			
			public const int btn_favorite = 2130837507;
			
			public const int btn_favorite_off = 2130837508;
			
			public const int btn_favorite_on = 2130837509;
			
			public const int btn_forward = 2130837510;
			
			public const int btn_forward_disabled = 2130837511;
			
			public const int btn_forward_enabled = 2130837512;
			
			public const int btn_home = 2130837513;
			
			public const int ic_launcher = 2130837514;
			
			public const int ic_menu_dictionary = 2130837515;
			
			public const int ic_menu_help = 2130837516;
			
			public const int ic_menu_home = 2130837517;
			
			public const int ic_menu_info = 2130837518;
			
			public const int ic_menu_quiz = 2130837519;
			
			public const int ic_menu_quiz_favorites = 2130837520;
			
			public const int ic_menu_quiz_result = 2130837521;
			
			public const int ic_menu_search = 2130837522;
			
			public const int ic_menu_star = 2130837523;
			
			public const int menu_icon_favorites = 2130837527;
			
			public const int menu_icon_info = 2130837528;
			
			public const int menu_icon_lex = 2130837526;
			
			public const int rounded_corners = 2130837524;
			
			public const int splash = 2130837525;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			public const int ActionBarHomeButton = 2131296272;
			
			public const int dictionary = 2131296269;
			
			public const int favorites = 2131296266;
			
			public const int homeButton = 2131296265;
			
			public const int homeButtonRight = 2131296268;
			
			public const int HomeImage = 2131296276;
			
			public const int image = 2131296261;
			
			public const int info = 2131296271;
			
			public const int linearLayout1 = 2131296260;
			
			public const int ListListView = 2131296273;
			
			public const int listView = 2131296259;
			
			public const int ListViewItemSubtitle = 2131296275;
			
			public const int ListViewItemTitle = 2131296274;
			
			public const int menu_favorites = 2131296279;
			
			public const int menu_info = 2131296280;
			
			public const int menu_lex = 2131296278;
			
			public const int menu_search = 2131296281;
			
			public const int search = 2131296270;
			
			public const int subtitle = 2131296264;
			
			public const int text = 2131296262;
			
			public const int textLayout = 2131296263;
			
			public const int textView1 = 2131296256;
			
			public const int title = 2131296258;
			
			public const int titleLayout = 2131296257;
			
			public const int webView = 2131296267;
			
			public const int WebViewWebView = 2131296277;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			public const int Ad = 2130903040;
			
			public const int Home = 2130903041;
			
			public const int HomeViewItem = 2130903052;
			
			public const int Info = 2130903053;
			
			public const int lex_chooser_list_item = 2130903042;
			
			public const int lex_list_item = 2130903043;
			
			public const int Lex = 2130903054;
			
			public const int LexList = 2130903044;
			
			public const int LexPage = 2130903045;
			
			public const int LexViewItem = 2130903056;
			
			public const int List = 2130903055;
			
			public const int simple_image_list_item = 2130903046;
			
			public const int simple_image_list_item_2 = 2130903047;
			
			public const int simple_list_item_1 = 2130903048;
			
			public const int simple_list_item_2 = 2130903049;
			
			public const int WebView = 2130903050;
			
			public const int WebViewWithTitleBar = 2130903051;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Menu
		{
			
			public const int Main = 2131230720;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public class String
		{
			
			public const int app_name = 2131099648;
			
			public const int delete_entry = 2131099650;
			
			public const int menu_home = 2131099651;
			
			public const int menu_remove = 2131099652;
			
			public const int search_hint = 2131099649;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Style
		{
			
			public const int Barless = 2131165184;
			
			public const int Barless_HomeButton = 2131165188;
			
			public const int Barless_Splash = 2131165185;
			
			public const int Barless_Title = 2131165187;
			
			public const int Barless_TitleBar = 2131165186;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public class Xml
		{
			
			public const int searchable = 2130968576;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
}

#pragma warning restore 1591
