namespace EvnoVia.Cave {
	/// <summary>
	/// The possible states for the <see cref="Bookshelf"/> class.
	/// </summary>
	public enum BookshelfState {
		/// <summary>
		/// The state indicating that the <see cref="Bookshelf"/> class is closed.
		/// </summary>
		Closed = 0,
		/// <summary>
		/// The state indicating that the <see cref="Bookshelf"/> class is opened and ready to be preview or select books.
		/// </summary>
		Preview = 1,
		/// <summary>
		/// The state indicating that the <see cref="Bookshelf"/> class is opened previewing a book.
		/// </summary>
		Details = 2
	}
}
