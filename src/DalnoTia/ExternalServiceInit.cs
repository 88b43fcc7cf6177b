/*
 * Declares an internal class whose static method and both constructors have empty bodies, so
 * calling them does nothing.
 */
namespace DalnoTia {
	internal class ExternalServiceInit {
		private static bool initialized;

		/// <summary>
		/// NoInlining keeps each call a real call in JIT-compiled code.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize() {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ExternalServiceInit() {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static ExternalServiceInit() {
		}
	}
}
