/*
 * Lowercases a command line and splits it on spaces into tokens. The first token is the command
 * name and the last token is searched for option letters.
 */
using UnityEngine;

// Комманда разбитая по пробелам
public class CCommand {
	private string[] tokens;
	
	// Создание из строки
	public CCommand( string str ){
		parse( str.ToLower() );
	}

	// Проверка по первому ключу
	public bool isEqual( string str ){
		// Tokens are lowercase, so str must be lowercase to match.
		return tokens[0] == str;
	}
	
	// Проверка опции на присутствие
	public bool isOptionExists( string opt ){
		// A substring search, so for "copy a -fv" both "f" and "v" are found.
		return tokens[ tokens.Length - 1 ].ToLower().LastIndexOf( opt.ToLower() ) >= 0;
	}
	
	// Получить компонент
	public string get( int index ){
		return tokens[index];
	}

	// Количество аргументов
	public int getCount(){
		return tokens.Length;
	}
	
	// Разбить команду на компоненты
	private void parse( string str ){
		// The first pass counts runs of non-space characters so the array can be sized.
		int count = 0;
		bool ignore = false;
		for( int i = 0; i < str.Length; i++ ){
			if( ignore ){
				if( str[i] == ' ' ){
					ignore = false;
				}
			} else {
				if( str[i] != ' ' ){
					ignore = true;
					count++;
				}
			}
		}
		// With zero or one token the whole string is kept, including any surrounding spaces.
		if( count <= 1 ){
			tokens = new string[] { str };
		} else {
			tokens = new string[ count ];
			int last = 0;
			ignore = false;
			count = 0;
			for( int i = 0; i < str.Length; i++ ){
				if( ignore ){
					if( str[i] == ' ' ){
						ignore = false;
						tokens[count] = str.Substring( last, i - last );
						count++;						
					}
				} else {
					if( str[i] != ' ' ){
						ignore = true;
						last = i;
					}
				}
				
				// A token that runs to the end of the string has no closing space, so it is stored
				// here; "go  north" gives "go" and "north".
				if( ignore && i == str.Length - 1 && str[i] != ' ' ){
					tokens[count] = str.Substring( last, i - last + 1 );
					count++;
				}
			}
		}
	}
	
}
