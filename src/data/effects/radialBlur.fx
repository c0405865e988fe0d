// Placeholder for the radial blur effect (parameters width, xcenter, ycenter); no shader is compiled here.
